using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a mobile on-screen button's pressed or released sprite from the state MobilControll
/// reports for buttonName. When isIAB is set, the image is shown only while the player holds one of
/// three named weapons.
/// </summary>
public class MobilButton : MonoBehaviour {

	public Image imageObj;
	private Sprite defaultImage;
	public Sprite pressedImage;
	public string buttonName = "buttonA";
	public bool isIAB = false;

	void Start () {
		// Caches the sprite set on imageObj at start as the released look, so imageObj must be
		// assigned before Start runs.
		defaultImage = imageObj.sprite;
	}

	void Update () {
		if(MobilControll.instance != null) {
			switch(MobilControll.instance.GetButtonState(buttonName)) {
				case MobilControll.ButtonState.None:
                case MobilControll.ButtonState.Up:
					// Checking before assigning means the sprite is only set when the state
					// actually changes.
					if(imageObj.sprite != defaultImage) {
						imageObj.sprite = defaultImage;
					}
					break;
				case MobilControll.ButtonState.Down:
                case MobilControll.ButtonState.Press:
					if(imageObj.sprite != pressedImage) {
						imageObj.sprite = pressedImage;
					}
					break;
			}
		}
		// Without a player or a held weapon, a button marked isIAB stays hidden.
		if(isIAB && Player.instance != null && Player.instance.myWeapon != null) {
			switch(Player.instance.myWeapon.GetComponent<Weapon>().wname) {
				case "matchete":
				case "riasztokurt":
				case "pajzs":
					if(!imageObj.enabled) imageObj.enabled = true;
					break;
				default:
					Debug.Log(Player.instance.myWeapon.GetComponent<Weapon>().wname);
					if(imageObj.enabled) imageObj.enabled = false;
					break;
			}
		} else if(isIAB && imageObj.enabled) imageObj.enabled = false;
	}
}
