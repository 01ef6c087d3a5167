using UnityEngine;

/// <summary>
/// Owns the touch controls that HInput reads: the joystick, the tap on it (JoyClick) and the
/// on-screen A and B buttons. Everything is worked out once per frame in Update.
/// </summary>
public class MobilControll : MonoBehaviour {

	public enum ButtonState { None, Down, Press, Up }

	public static MobilControll instance;
	public static Joystick joystick;
	// True for one frame when a touch on the joystick ends within clickTime and never left its
	// dead zone.
	public static bool JoyClick = false;

	// The buttons' rects; the hit test assumes the pivot is in the middle.
	public RectTransform buttonA,buttonB;
	public ButtonState ButtonAState = ButtonState.None;
	public ButtonState ButtonBState = ButtonState.None;
	// ZongoraPok turns the controls off while the piano is open.
	public bool active = true;
	public float clickTime = 0.25f;

	// Joystick sizes as fractions of the screen: 0.1 gives 192x108 pixels on 1920x1080, so the
	// knob radius Joy2D draws (the diagonal, about 220 pixels) fits around its 225,225 centre.
	private const float joySize = 0.1f;
	private const float joyDeadSize = 0.015f;

	private int joyFinger = -1;
	private float joyTime = 0;
	private bool joyMoved = false;

	void Awake () {
		instance = this;
		joystick = null;
		JoyClick = false;
	}

	void Update () {
		JoyClick = false;

		if( !active ){
			joystick = null;
			ButtonAState = ButtonState.None;
			ButtonBState = ButtonState.None;
			return;
		}

		UpdateJoystick();
		ButtonAState = NextState( ButtonAState, IsPressed( buttonA ) );
		ButtonBState = NextState( ButtonBState, IsPressed( buttonB ) );
	}

	public ButtonState GetButtonState( string name ) {
		if( name == "buttonA" ){
			return ButtonAState;
		}
		if( name == "buttonB" ){
			return ButtonBState;
		}
		return ButtonState.None;
	}

	/// <summary>
	/// The centre of the joystick in screen pixels, the same point Joy2D draws it at.
	/// </summary>
	private static Vector2 JoyPos () {
		return new Vector2( 225.0f * Screen.width / 1920.0f,
							225.0f * Screen.height / 1080.0f );
	}

	/// <summary>
	/// The control area is the circle Joy2D lets the knob move in.
	/// </summary>
	public static bool inControllArea( Touch touch ) {
		Vector2 fromCentre = touch.position - JoyPos();
		float radiusX = joySize * Screen.width;
		float radiusY = joySize * Screen.height;
		return fromCentre.x * fromCentre.x + fromCentre.y * fromCentre.y <= radiusX * radiusX + radiusY * radiusY;
	}

	private void UpdateJoystick () {
		// A joystick whose touch ended last frame has already given its release edges and JoyClick,
		// so it is dropped now.
		if( joystick != null && joystick.dead ){
			joystick = null;
		}

		if( joystick == null ){
			for( int i = 0; i < Input.touchCount; i++ ){
				Touch touch = Input.touches[i];
				if( touch.phase == TouchPhase.Began && inControllArea( touch ) ){
					joyFinger = touch.fingerId;
					joyTime = 0;
					joyMoved = false;
					joystick = new Joystick( i, joySize, joyDeadSize, JoyPos() );
					break;
				}
			}
			if( joystick == null ){
				return;
			}
		}
		else{
			joyTime += Time.unscaledDeltaTime;
		}

		// Joystick and Joy2D use touchID as an index into Input.touches, so it is pointed at where
		// the finger is this frame; a missing finger gets touchCount, which makes the joystick dead.
		int index = Input.touchCount;
		for( int i = 0; i < Input.touchCount; i++ ){
			if( Input.touches[i].fingerId == joyFinger ){
				index = i;
				break;
			}
		}
		joystick.touchID = index;
		joystick.Update();
		if( joystick.state != Vector2.zero ){
			joyMoved = true;
		}

		if( joystick.dead && index < Input.touchCount &&
		   Input.touches[index].phase == TouchPhase.Ended && joyTime < clickTime && !joyMoved ){
			JoyClick = true;
		}
	}

	private bool IsPressed( RectTransform button ) {
		if( button == null || Camera.main == null ){
			return false;
		}
		Vector2 centre = Camera.main.WorldToScreenPoint( button.position );
		Vector3 halfSize = new Vector3( button.sizeDelta.x * button.lossyScale.x,
										button.sizeDelta.y * button.lossyScale.y, 0 ) * 0.5f;
		Vector2 corner = Camera.main.WorldToScreenPoint( button.position + halfSize );
		Vector2 half = corner - centre;

		for( int i = 0; i < Input.touchCount; i++ ){
			Touch touch = Input.touches[i];
			if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ){
				continue;
			}
			Vector2 d = touch.position - centre;
			if( d.x <= half.x && d.x >= -half.x && d.y <= half.y && d.y >= -half.y ){
				return true;
			}
		}
		return false;
	}

	private static ButtonState NextState( ButtonState state, bool pressed ) {
		if( pressed ){
			if( state == ButtonState.Down || state == ButtonState.Press ){
				return ButtonState.Press;
			}
			return ButtonState.Down;
		}
		if( state == ButtonState.Down || state == ButtonState.Press ){
			return ButtonState.Up;
		}
		return ButtonState.None;
	}
}
