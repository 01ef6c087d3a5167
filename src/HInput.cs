/*
 * Maps action names to key bindings and answers action queries from touch controls. The static
 * keys array holds the current name-to-KeyCode bindings. ResetKeys restores the defaults and hands
 * the array to Options to save, while SetKeys, SetKey and the lookups read or change that same
 * array. KeyDown, KeyUp and Key read MobilControll's joystick and its A and B buttons, not the
 * keys array. Filter turns key names into labels, and the GetKeyPress methods report which KeyCode
 * Input sees.
 */
using UnityEngine;

public static class HInput
{
    /// <summary>
    /// Bindings are looked up by exact, case-sensitive name; ResetKeys rebuilds an identical list,
    /// so a default changed here must also be changed there.
    /// </summary>
    private static InputKey[] keys = new InputKey[] {
                                                    new InputKey("Left", KeyCode.A),
                                                    new InputKey("Right", KeyCode.D),
                                                    new InputKey("Aktival", KeyCode.E),
                                                    new InputKey("Futas", KeyCode.LeftShift),
                                                    new InputKey("Jump", KeyCode.Space),
                                                    new InputKey("Csap", KeyCode.Mouse0),
                                                    new InputKey("ScreenSave", KeyCode.F10),
                                                    new InputKey("Up", KeyCode.W),
                                                    new InputKey("Down", KeyCode.S),
                                                    new InputKey("Pause", KeyCode.P),
                                                    new InputKey("QuickSave", KeyCode.F5),
                                                    new InputKey("QuickLoad", KeyCode.F9)
    };

    public static void ResetKeys()
    {
        keys = new InputKey[] {
                                                    new InputKey("Left", KeyCode.A),
                                                    new InputKey("Right", KeyCode.D),
                                                    new InputKey("Aktival", KeyCode.E),
                                                    new InputKey("Futas", KeyCode.LeftShift),
                                                    new InputKey("Jump", KeyCode.Space),
                                                    new InputKey("Csap", KeyCode.Mouse0),
                                                    new InputKey("ScreenSave", KeyCode.F10),
                                                    new InputKey("Up", KeyCode.W),
                                                    new InputKey("Down", KeyCode.S),
                                                    new InputKey("Pause", KeyCode.P),
                                                    new InputKey("QuickSave", KeyCode.F5),
                                                    new InputKey("QuickLoad", KeyCode.F9)
        };

        // Options receives the very array HInput now holds, so later SetKey calls also change the
        // bindings Options will save.
        Options.instance.inputKeys = HInput.GetKeys();
        Options.instance.Save();
    }

	/// <summary>
	/// Movement names use the joystick's edge checks, Aktival returns the JoyClick flag as is, and
	/// Jump and Csap read the Down state of buttons A and B; any other name, or no touch controls
	/// at all, gives false.
	/// </summary>
	public static bool KeyDown(string name) {

		if (MobilControll.joystick != null) {

			switch (name) {
			case "Left":
				if (MobilControll.joystick == null) {
					Debug.Log ("There is no joystick");
				}
				if (MobilControll.joystick.isLeftDown ()) {
					return true;
				}
				break;
			case "Right":
				if (MobilControll.joystick.isRightDown ()) {
					return true;
				}
				break;
			case "Futas":
				if (MobilControll.joystick.isRunDown ()) {
					return true;
				}
				break;
			case "Aktival":
				return MobilControll.JoyClick;
			case "Up":
				if (MobilControll.joystick.isUpDown ()) {
					return true;
				}
				break;
			case "Down":
				if (MobilControll.joystick.isDownDown ()) {
					return true;
				}
				break;
			}
		}

        // The button checks run even when there is no joystick, but only if MobilControll.instance
        // exists and has that button assigned.
        if (MobilControll.instance != null && MobilControll.instance.buttonA != null && name == "Jump" && MobilControll.instance.ButtonAState == MobilControll.ButtonState.Down)
        {
            return true;
        }

        if (MobilControll.instance != null && MobilControll.instance.buttonB != null && name == "Csap" && MobilControll.instance.ButtonBState == MobilControll.ButtonState.Down)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// This mirrors KeyDown for release, using the joystick's Up edges and the buttons' Up state;
    /// Tart shares Down's release check here.
    /// </summary>
    public static bool KeyUp(string name) {

		if (MobilControll.joystick != null) {

			switch (name) {
			case "Left":
				if (MobilControll.joystick.isLeftUp ()) {
					return true;
				}
				break;
			case "Right":
				if (MobilControll.joystick.isRightUp ()) {
					return true;
				}
				break;
			case "Futas":
				if (MobilControll.joystick.isRunUp ()) {
					return true;
				}
				break;
			case "Aktival":
				// This is the same flag that KeyDown and Key return, so Aktival reads as started,
				// released and held alike while JoyClick is set.
				return MobilControll.JoyClick;
			case "Up":
				if (MobilControll.joystick.isUpUp ()) {
					return true;
				}
				break;
			case "Tart":
			case "Down":
				if (MobilControll.joystick.isDownUp ()) {
					return true;
				}
				break;
			}
		}

        if (MobilControll.instance != null&&MobilControll.instance.buttonA!=null && name == "Jump" && MobilControll.instance.ButtonAState == MobilControll.ButtonState.Up)
        {
            return true;
        }

        if (MobilControll.instance != null && MobilControll.instance.buttonB != null && name == "Csap" && MobilControll.instance.ButtonBState == MobilControll.ButtonState.Up)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the start and release checks, this is true on every frame the joystick sits in the
    /// band or the button reports Press.
    /// </summary>
    public static bool Key(string name) {

		if (MobilControll.joystick != null) {


			switch (name) {
			case "Left":
				if (MobilControll.joystick.isLeft ()) {
					return true;
				}
				break;
			case "Right":
				if (MobilControll.joystick.isRight ()) {
					return true;
				}
				break;
			case "Futas":
				if (MobilControll.joystick.isRun ()) {
					return true;
				}
				break;
			case "Aktival":
				return MobilControll.JoyClick;
			case "Up":
				if (MobilControll.joystick.isUp ()) {
					return true;
				}
				break;
			// Holding a box to push or pull it (Tart) is the joystick's Down band.
			case "Tart":
			case "Down":
				if (MobilControll.joystick.isDown ()) {
					return true;
				}
				break;
			}
		}

        if (MobilControll.instance != null && MobilControll.instance.buttonA != null && name == "Jump" && MobilControll.instance.ButtonAState == MobilControll.ButtonState.Press)
        {
            return true;
        }

        if (MobilControll.instance != null && MobilControll.instance.buttonB != null && name == "Csap" && MobilControll.instance.ButtonBState == MobilControll.ButtonState.Press)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The given array itself is stored, not a copy, so the caller and HInput then share one array.
    /// </summary>
    public static void SetKeys(InputKey[] inKeys)
    {
        keys = inKeys;
    }

    /// <summary>
    /// Turns a key name into the label shown to the player. "E" (either case) and "space" are
    /// relabelled with touch-control wording, and any name not listed here is returned unchanged.
    /// </summary>
    public static string Filter(string name)
    {
        // Matching is exact and case-sensitive: f5 becomes F5, but LeftShift comes back unchanged.
        if (name == "mouse0")
        {
            return "LMB";
        }
        else if(name == "mouse1")
        {
            return "RMB";
        }
        else if (name == "mouse2")
        {
            return "MMB";
        }
        else if (name == "leftshift")
        {
            return "L Shift";
        }
        else if (name == "rightshift")
        {
            return "R Shift";
        }
        else if (name == "f1")
        {
            return "F1";
        }
        else if (name == "f12")
        {
            return "F12";
        }
        else if (name == "f2")
        {
            return "F2";
        }
        else if (name == "f3")
        {
            return "F3";
        }
        else if (name == "f4")
        {
            return "F4";
        }
        else if (name == "f5")
        {
            return "F5";
        }
        else if (name == "f6")
        {
            return "F6";
        }
        else if (name == "f7")
        {
            return "F7";
        }
        else if (name == "f8")
        {
            return "F8";
        }
        else if (name == "f9")
        {
            return "F9";
        }
        else if (name == "f10")
        {
            return "F10";
        }
        else if (name == "f11")
        {
            return "F11";
        }
        else if (name == "E" || name == "e")
        {
            // Before Options exists there is no language to pick, so the plain letter is used.
            if (Options.instance == null)
            {
                return "E";
            }
            if (Options.instance.languange == "Magyar")
                return "Koppintás a joystickon";
            else if (Options.instance.languange == "English")
                return "Tap on joystick";
            else
                return "E";
        }
        else if (name == "space")
        {
            return "A";
        }
        else
        {
            return name;
        }
    }

	public static void SetKey (string name, KeyCode kCode) {
		// Every entry with this name is updated, not just the first; an unknown name changes
		// nothing.
		for (int i = 0; i < keys.Length; i++) {
			if (keys [i].name == name) 
            {
				keys [i].keyCode = kCode;
			}
		}
	}

	/// <summary>
	/// This returns the live array, so editing its entries rebinds actions directly.
	/// </summary>
	public static InputKey[] GetKeys () {
		return keys;
	}

	/// <summary>
	/// The first entry bound to the code wins, and an unbound code gives an empty string.
	/// </summary>
	public static string GetKey (KeyCode kCode) {
		for (int i = 0; i < keys.Length; i++) {
			if (keys [i].keyCode == kCode) {
				return keys [i].name;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// An unknown name gives the default KeyCode, which is KeyCode.None (value 0).
	/// </summary>
	public static KeyCode GetKey (string name) {
		for (int i = 0; i < keys.Length; i++) {
			if (keys [i].name == name) {
				return keys [i].keyCode;
			}
		}
		return new KeyCode ();
	}

	/// <summary>
	/// The stored entry itself is returned, so setting its keyCode rebinds the action; an unknown
	/// name gives null.
	/// </summary>
	public static InputKey GetInputKey (string name) {
		for (int i = 0; i < keys.Length; i++) {
			if (keys [i].name == name) {
				return keys [i];
			}
		}
		return null;
	}

	public static KeyCode GetKeyPress () {
        // Values are scanned in enum order, so when several keys are held the earliest one in the
        // enum wins; KeyCode.None comes back when nothing is held.
        foreach (KeyCode kCode in System.Enum.GetValues(typeof(KeyCode))) {
            if (Input.GetKey(kCode))
                return kCode;
        }
        return new KeyCode();
    }

	public static KeyCode GetKeyPressUp () {
		foreach (KeyCode kCode in System.Enum.GetValues(typeof(KeyCode))) {
			if (Input.GetKeyUp(kCode))
				return kCode;
		}
		return new KeyCode();
	}

	public static KeyCode GetKeyPressDown () {
		// This uses the same scan for keys pressed this frame, and its result can go straight to
		// SetKey.
		foreach (KeyCode kCode in System.Enum.GetValues(typeof(KeyCode))) {
			if (Input.GetKeyDown(kCode))
				return kCode;
		}
		return new KeyCode();
	}
}

/// <summary>
/// This is the name and KeyCode pair that makes up the table; Options.inputKeys holds an array of
/// these.
/// </summary>
[System.Serializable]
public class InputKey {
	public string name;
	public KeyCode keyCode;

	public InputKey (string newName, KeyCode newCode) {

		name = newName;
		keyCode = newCode;
	}
}
