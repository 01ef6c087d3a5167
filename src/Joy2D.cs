/*
 * Draws an on-screen joystick that mirrors MobilControll.joystick. While the joystick exists and
 * is not dead, both images are at their full starting alpha and the knob follows the tracked
 * touch. Otherwise they are at half alpha and return to the rest point at 225,225. Start records
 * the starting alphas before halving them, so CheckPresence can restore them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Joy2D : MonoBehaviour {
	public RectTransform button,backGround;
	
	private Image buttonImage,backGroundImage;
	private bool active = false;
	private float buttonStartAlpha = 0.5f,backGroundStartAlpha = 1.0f;
	private Vector2 lastTouchStartPos = Vector2.zero;
	// Use this for initialization
	void Start () {
		buttonImage = button.gameObject.GetComponent<Image>();
		buttonStartAlpha = buttonImage.color.a;

		backGroundImage = backGround.gameObject.GetComponent<Image>();
		backGroundStartAlpha = backGroundImage.color.a;

		Color tempCol = backGroundImage.color;
		tempCol.a /= 2.0f;
		backGroundImage.color = tempCol;

		tempCol = buttonImage.color;
		tempCol.a /= 2.0f;
		buttonImage.color = tempCol;
	}
	
	// Update is called once per frame
	void Update () {
		CheckPresence();

		if( active ){
			UpdateButtonPos();
		}
		else{
			backGround.anchoredPosition = new Vector2( 225.0f,225.0f );
			button.anchoredPosition = backGround.anchoredPosition;
		}
	}

	private void CheckPresence(){
		if( MobilControll.joystick == null ||
		   MobilControll.joystick.dead == true ){
			// Alpha is halved or restored only on a change of state, so it alternates between full
			// and half rather than shrinking further.
			if( active ){
				active = false;
				Color tempCol = backGroundImage.color;
				tempCol.a /= 2.0f;
				backGroundImage.color = tempCol;

				tempCol = buttonImage.color;
				tempCol.a /= 2.0f;
				buttonImage.color = tempCol;
			}
        }
        else if( MobilControll.joystick != null &&
			 !MobilControll.joystick.dead &&
			 !active ){
			active = true;
			Color tempCol = backGroundImage.color;
			tempCol.a = backGroundStartAlpha;
			backGroundImage.color = tempCol;

			tempCol = buttonImage.color;
			tempCol.a = buttonStartAlpha;
			buttonImage.color = tempCol;
		}
	}

	private void UpdateButtonPos(){
		// A touchID of -1 means no touch; an index past the current touch count is skipped for
		// this frame.
		if( MobilControll.joystick.touchID != -1){
			if( MobilControll.joystick.touchID >= Input.touchCount ){
				return;
			}
			Vector2 touchPos = Input.touches[MobilControll.joystick.touchID].position;

			// The rest point of 225,225 on a 1920 by 1080 layout, scaled to this screen; on 1280
			// by 720 it becomes 150,150.
			Vector2 joyPos = new Vector2( 225.0f * Screen.width / 1920.0f,
										  225.0f * Screen.height / 1080.0f );
			
			
			Vector2 temp = touchPos - joyPos;

			float distOfVect = Mathf.Sqrt( ( Mathf.Pow( temp.x,2.0f ) + Mathf.Pow( temp.y,2.0f ) ) );
			// The radius is the diagonal of SizeInPixels: 100 by 100 gives about 141.4, so a touch
			// 200 px away is scaled by about 0.707 onto the rim.
			float distOfRadius = Mathf.Sqrt( MobilControll.joystick.SizeInPixels.x * MobilControll.joystick.SizeInPixels.x + MobilControll.joystick.SizeInPixels.y * MobilControll.joystick.SizeInPixels.y );

			if( distOfVect > distOfRadius ){
				float ratio = distOfRadius / distOfVect;

				temp *= ratio;

				button.anchoredPosition = (Vector2)GetComponent<RectTransform>().InverseTransformPoint( Camera.main.ScreenToWorldPoint( (Vector3)( joyPos + temp ) ) );
			}
			else{
				button.anchoredPosition = (Vector2)GetComponent<RectTransform>().InverseTransformPoint( Camera.main.ScreenToWorldPoint( (Vector3)touchPos ) );
			}
		}
	}
}
