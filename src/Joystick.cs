using UnityEngine;

public class Joystick {



	//takts number (prior to the order of takts on screen!)
	public int touchID = 0;

	/// <summary>
	/// The position is in screen pixels, the same space as Touch.position.
	/// </summary>
	public Vector2 startPos = Vector2.zero; //where starts the joystick
	public Vector2 state = Vector2.zero; //relative vector to startPos
	private Vector2 preState = Vector2.zero;
	private float size; //if bigger as size -> it's (x y): 2
	private float deadSize; //if up to this size -> it's (x y): 0;
	public bool run;
	public bool dead; //if true : no touch drives the joystick

	private Vector2 sizeInPixels = Vector2.zero;
	private Vector2 deadSizeInPixels = Vector2.zero;

	public Vector2 SizeInPixels {
		get {
			return sizeInPixels;
		}
	}

	public Joystick (int creatorTouch, float standardSize, float deadSizeOut, Vector2 startingPos){
		this.touchID = creatorTouch;
		this.startPos = startingPos;
		this.size = standardSize;
		this.deadSize = deadSizeOut;
		// size and deadSize are fractions of the screen, so the zones are scaled per axis. For
		// example, 0.1 on a 1920x1080 screen gives 192x108 pixels.
		this.sizeInPixels = new Vector2 (size * Screen.width, size * Screen.height);
		this.deadSizeInPixels = new Vector2 (deadSize * Screen.width, deadSize * Screen.height);
	}

	public void Update(){
		if (!dead) {
			// If the tracked touch index no longer exists, the joystick goes dead and its state is
			// reset to zero.
			if (Input.touchCount < 1 || touchID >= Input.touchCount) {
				dead = true;
				state = Vector2.zero;
			} else {
				switch (Input.touches [touchID].phase) {
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					preState = state;
					state = Vector3.zero;
					dead = true;
					break;
				case TouchPhase.Moved:
					preState = state;
					state = this.GetSate ();
					break;
				case TouchPhase.Stationary:
					preState = state;
					state = GetSate ();
					break;
				case TouchPhase.Began:
					// On Began preState is zeroed, so the first non-zero state counts as a Down
					// edge.
					preState = Vector3.zero;
					state = GetSate ();
					break;
				}
			}
		} else {
			//we search for a touch
			for (int count = 0; count < Input.touchCount; count++) {
				if (MobilControll.inControllArea (Input.touches [count])) {
					//if it is a ended or canceled one then we don't care 
					if (Input.touches [count].phase != TouchPhase.Ended &&
					   Input.touches [count].phase != TouchPhase.Canceled) {
						//we set this touch as the new joystick's touch
						touchID = count;
						dead = false;
						//we stop the loop
						break;
					}
				}
			}
		}
	}

	public Vector2 GetSate(){

		Vector2 outState = Vector2.zero;

		// Each axis is graded into bands: inside the dead zone gives 0, inside size gives 1, and
		// beyond size gives ±2. For example, with a 192 pixel size and a 30 pixel dead zone, an
		// offset of -250 gives -2.
		float xState = (Input.touches [touchID].position.x - startPos.x); // < 0 : left; > 0 : right //x axis first
		float yState = (Input.touches [touchID].position.y - startPos.y); // < 0 : down; > 0 : up //y axis second

		if (xState < deadSizeInPixels.x && xState > -deadSizeInPixels.x) { //we are in the middle : 0
			outState.x = 0;
		} else if (xState < sizeInPixels.x && xState > -sizeInPixels.x) { //we are going : 1
			outState.x = 1;
		} else { //we are running
			outState.x = 2;
		}
		//sign correction
		if (xState < 0) {
			outState.x *= -1;
		}
		//they are absolute values they mean how intense the motion I want to send to the mover

		if (yState < deadSizeInPixels.y && yState > -deadSizeInPixels.y) { //we are in the middle : 0
			outState.y = 0;
		} else if (yState < sizeInPixels.y && yState > -sizeInPixels.y) { //we are going : 1
			outState.y = 1;
		} else { //we are running
			outState.y = 2;
		}
		//sign correction
		if (yState < 0) {
			outState.y *= -1;
		}

		return outState;
	}

	public bool isLeft(){
		if (state.x < 0) {
			return true;
		}
		return false;
	}

	//just becoming left OR-> using -0 sign feature
	public bool isLeftDown(){
		if (isLeft ()&&(preState.x>=0)) {
			return true;
		}
		return false;
	}

	//we are not left any more
	public bool isLeftUp(){
		if ((!isLeft ())&&(preState.x < 0)) {
			return true;
		}
		return false;
	}

	public bool isRight(){
		if (state.x > 0) {
			return true;
		}
		return false;
	}

	public bool isRightDown(){
		if (isRight()&&(preState.x<=0)) {
			return true;
		}
		return false;
	}

	public bool isRightUp(){
		if ((!isRight ())&&(preState.x>0)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Vertical direction requires the outer band (±2), while horizontal direction needs only ±1.
	/// </summary>
	public bool isUp(){
		if (state.y > 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is true only on the frame that y first moves into the up band.
	/// </summary>
	public bool isUpDown(){
		if (isUp()&&(preState.y<=1)) {
			return true;
		}
		return false;
	}

	public bool isUpUp(){
		if ((!isUp ())&&(preState.y>1)) {
			return true;
		}
		return false;
	}

	public bool isDown(){
		if (state.y < -1) {
			return true;
		}
		return false;
	}

	public bool isDownDown(){
		if (isDown()&&(preState.y>=-1)) {
			return true;
		}
		return false;
	}

	public bool isDownUp(){
		if ((!isDown())&&(preState.y<-1)) {
			return true;
		}
		return false;
	}

	//normaly just run related to x
	public bool isRun(){
		if ((state.x > 1)||(state.x<-1)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// This is true only on the frame that x first moves into the ±2 band.
	/// </summary>
	public bool isRunDown(){
		if ((isRun()&&(!(preState.x>1)))&&(!((preState.x<-1)))) {
			return true;
		}
		return false;
	}

	public bool isRunUp(){
		if (!isRun()) {
			if ((preState.x>1)||(preState.x<-1)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Draws the outer zone in yellow and the dead zone in red as world-space debug lines lasting
	/// 0.1 s. It needs Camera.main to be set.
	/// </summary>
	public void DrawOutJoystickBorders(){
		float xLeft = startPos.x - sizeInPixels.x;
		float xRight = startPos.x + sizeInPixels.x;
		float down = startPos.y - sizeInPixels.y;
		float up = startPos.y + sizeInPixels.y;

		Vector3 first = Camera.main.ScreenToWorldPoint (new Vector3 (xLeft, down, 0));
		Vector3 second = Camera.main.ScreenToWorldPoint (new Vector3 (xRight, down, 0));
		Vector3 third = Camera.main.ScreenToWorldPoint (new Vector3 (xRight, up, 0));
		Vector3 fourth = Camera.main.ScreenToWorldPoint (new Vector3 (xLeft, up, 0));

		first.z = 0;
		second.z = 0;
		third.z = 0;
		fourth.z = 0;

		Debug.DrawLine(first, second, Color.yellow, 0.1f);
		Debug.DrawLine(second, third, Color.yellow, 0.1f);
		Debug.DrawLine(third, fourth, Color.yellow, 0.1f);
		Debug.DrawLine(fourth, first, Color.yellow, 0.1f);

		float xLeft2 = startPos.x - deadSizeInPixels.x;
		float xRight2 = startPos.x + deadSizeInPixels.x;
		float down2 = startPos.y - deadSizeInPixels.y;
		float up2 = startPos.y + deadSizeInPixels.y;

		Vector3 firstd = Camera.main.ScreenToWorldPoint (new Vector3 (xLeft2, down2, 0));
		Vector3 secondd = Camera.main.ScreenToWorldPoint (new Vector3 (xRight2, down2, 0));
		Vector3 thirdd = Camera.main.ScreenToWorldPoint (new Vector3 (xRight2, up2, 0));
		Vector3 fourthd = Camera.main.ScreenToWorldPoint (new Vector3 (xLeft2, up2, 0));

		firstd.z = 0;
		secondd.z = 0;
		thirdd.z = 0;
		fourthd.z = 0;

		Debug.DrawLine(firstd, secondd, Color.red, 0.1f);
		Debug.DrawLine(secondd, thirdd, Color.red, 0.1f);
		Debug.DrawLine(thirdd, fourthd, Color.red, 0.1f);
		Debug.DrawLine(fourthd, firstd, Color.red, 0.1f);
	}
}
