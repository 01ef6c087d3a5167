/*
 * Drives an orthographic camera. Each frame it either follows a target, using an offset that
 * shifts with directional and run input and a view that widens while running, or it lets the mouse
 * drag it in free mode. It also keeps the audio listener placed and fades the shake sound. Other
 * code can start coroutines for shakes, zooms, blink overlays, ambient-light fades and
 * screenshots. The static instance is set in Awake, which also hides the loading screen. That
 * screen can be shown with a random tip whose #key# markers become bound key names.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

public class CamControll : MonoBehaviour
{
	[HideInInspector]
	public AudioListener myAudioListener;

	[Header("Player Following:")]
	public GameObject target = null;
	[Range(1, 15)]
	public float camSpeed = 5f;
	[Range(0, 10)]
	public float runningSize = 1.2f;
	[Range(0, 5)]
	public float sizeingSpeed = 0.5f;
	public GameObject audioListener = null;

	/// <summary>
	/// Resting offset that camOffset eases back to. Awake copies it from camOffset and raises y by
	/// 2 only when the target was found by tag and is a Valter player.
	/// </summary>
	[HideInInspector]
	public Vector2 originalOffset;
	public Vector2 camOffset = new Vector2(0, 4);
	public Vector2 basicOffset = new Vector2(3, 1.5f);
	/// <summary>
	/// Read in Start after ResizeToAspect, so it is the aspect-adjusted size that the running zoom
	/// scales from and returns to.
	/// </summary>
	public float startingSize;

	[Header("Parallax:")]
	public GameObject parallaxFront = null;
	public float frontParallaxSpeed = 0.3f;
	public GameObject parallaxMiddle = null;
	public float middleParallaxSpeed = 0.1f;
	public GameObject parallaxBack = null;
	public float backParallaxSpeed = 0.05f;

	[Header("Loading Screen:")]
	public GameObject blackCanvas = null;
	public Tipp[] tips;

	[Header("FreeCamMode")]
	public bool freeCamMode = false;
	/// <summary>
	/// World point under the cursor when the left button went down; the drag keeps this point
	/// pinned under the cursor.
	/// </summary>
	private Vector3 mouseLastPos;

	[Header("Effects:")]
	public Animator cameraBlinks = null;
	/// <summary>
	/// True from the start of a shake coroutine (including its delay) until its loop ends;
	/// CheckShake reads it to fade the shake sound in or out.
	/// </summary>
	private bool shakeing = false;
	private Coroutine shakeRoutine = null;
	public AudioSource source = null;
	public RawImage blinkObject = null;
	public Animator bloodEyeAnim = null;
	public AudioSource bloodEyeAudio = null;

	[Header("Tips And Tricks:")]
	public Image tipImage;
	public Text tipText;
	public Text infoText;

	public static CamControll instance;

	/// <summary>
	/// blackCanvas is looked up before LoadingScreen(false) uses it. originalOffset is captured
	/// here, before Start and before any input can change camOffset.
	/// </summary>
	private void Awake()
	{
		instance = this;
		if (blackCanvas == null)
		{
			Transform blackCanvasTransform = this.gameObject.transform.Find("BlackCanvas");
			blackCanvas = blackCanvasTransform != null ? blackCanvasTransform.gameObject : null;
			if (blackCanvas == null)
			{
				Debug.Log("BlackCanvas not found!!!");
			}
		}
		LoadingScreen(false);
		originalOffset = camOffset;
		if (target == null)
		{
			target = GameObject.FindWithTag("Player");
			if (target == null)
			{
				Debug.Log("Nincs beállítva target a Main Camerának!");
			}
            else
            {
                Player pp = target.GetComponent<Player>();
                if(pp != null)
                {
                    if(pp.iAm == Player.PlayerType.Valter)
                    {
                        originalOffset.y += 2;
                    }
                }
            }
		}
	}

	void Start()
	{
		// Resizing first means startingSize records the corrected size rather than the scene's
		// authored one.
		ResizeToAspect();
		startingSize = this.gameObject.GetComponent<Camera>().orthographicSize;
		if (target != null)
		{
			// Snaps straight to the target plus offset, keeping the camera's current z.
			Vector3 vecc = target.transform.position + new Vector3(camOffset.x, camOffset.y, 0);
			vecc.z = this.gameObject.transform.position.z;
			this.gameObject.transform.position = vecc;
		}
	}

	public void ShowInfo(string info)
	{
		infoText.text = info;
		infoText.gameObject.SetActive(true);
	}

	public void HideInfo()
	{
        infoText.text = string.Empty;
        infoText.gameObject.SetActive(false);
	}

	void Update()
	{
		if (freeCamMode == true)
		{
			FreeCamMode();
		}
		else
		{
			Kovetes();
		}



		// Screenshots are only taken while the player has control, so none are taken while the
		// loading screen is up.
		if (TheGame.playerControll == true)
		{
			if (HInput.KeyUp("ScreenSave") == true)
			{
				SaveScreen();
			}
		}

		CheckShake();

		// Sounds are heard from the target's position; with no target the listener sits on the
		// camera.
		if(target != null)
        {
            audioListener.transform.position = target.transform.position;
        }
        else
        {
            audioListener.transform.position = this.transform.position;
        }

	}

	/// <summary>
	/// While Left is held the x offset sits 3 units left of rest; otherwise it is at rest, with no
	/// easing.
	/// </summary>
	private void CameraOffsetter()
	{
		if (HInput.Key("Left"))
		{
			camOffset.x = originalOffset.x - 3;
		}
		else
		{
			camOffset.x = originalOffset.x;
		}

	}

	/// <summary>
	/// Divides Camera.main's current size by the ratio of screen aspect to 16:9. For a 4:3 screen,
	/// 1.333 / 1.778 = 0.75, so size 5 becomes about 6.67. Each call divides the already-changed
	/// size again.
	/// </summary>
	public void ResizeToAspect()
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		float cameraAspect = 16f / 9f;
		// set the desired aspect ratio (the values in this example are
		// hard-coded for 16:9, but you could make them into public
		// variables instead so you can set them at design time)

		float scaleHeight = screenAspect / cameraAspect;

		float zoom = Camera.main.orthographicSize / scaleHeight;
		Camera.main.orthographicSize = zoom;
	}
	//Parallax
	private void Parallax()
	{
		float camPosX = Camera.main.transform.position.x;
		if (parallaxMiddle != null)
		{
			Vector3 vec = parallaxMiddle.transform.position;
			vec.x = -camPosX * middleParallaxSpeed;
			parallaxMiddle.transform.position = vec;
		}

		if (parallaxBack != null)
		{
			Vector3 vec = parallaxBack.transform.position;
			vec.x = -camPosX * backParallaxSpeed;
			parallaxBack.transform.position = vec;
		}

		if (parallaxFront != null)
		{
			Vector3 vec = parallaxFront.transform.position;
			vec.x = -camPosX * frontParallaxSpeed;
			parallaxFront.transform.position = vec;
		}
	}

	/// <summary>
	/// Adding the gap between the anchored world point and the point now under the cursor moves the
	/// camera so the anchor returns under the cursor, giving a grab-and-drag feel.
	/// </summary>
	private void FreeCamMode()
	{
		if (Input.GetMouseButtonDown(0))
		{
			mouseLastPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}

		if (Input.GetMouseButton(0))
		{
			Vector3 val = mouseLastPos - Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 position = Camera.main.transform.position + val;

			Camera.main.transform.position = position;
		}
	}

	/// <summary>
	/// Offsets and zoom only change while Player.instance exists and is in the Natural state.
	/// Otherwise the camera still follows the target with the last offset.
	/// </summary>
	private void Kovetes()
	{
		if(target == null)
        {
            return;
        }
        
		Vector3 vecx = target.transform.position;
		if (Player.instance != null)
		{
			if (Player.instance.state == Player.State.Natural)
			{
				// The aim is originalOffset.x - basicOffset.x; with 0 and 3 that is -3. From
				// above, the offset steps down without a clamp and may pass the aim. From below,
				// it steps up and snaps once it is within 0.1.
				if (HInput.Key("Left") && HInput.Key("Futas")) // ELŐRE FUTÁSKOR
				{
					if (camOffset.x < (originalOffset.x - basicOffset.x))
					{
						if ((originalOffset.x - basicOffset.x - camOffset.x) < 0.1f)
						{
							camOffset.x = originalOffset.x + -basicOffset.x;
						}
						else
						{
							camOffset.x += Time.deltaTime * camSpeed;
						}

					}
					else if (camOffset.x > (originalOffset.x - basicOffset.x))
					{
						camOffset.x -= Time.deltaTime * camSpeed;
					}
				}
				else if (HInput.Key("Right") && HInput.Key("Futas")) // HÁTRA FUTÁSKOR
				{
					if (camOffset.x > (originalOffset.x + basicOffset.x))
					{
						if ((camOffset.x - (originalOffset.x + basicOffset.x)) < 0.1f)
						{
							camOffset.x = originalOffset.x + basicOffset.x;
						}
						else
						{
							camOffset.x -= Time.deltaTime * camSpeed;
						}
					}
					else if (camOffset.x < (originalOffset.x + basicOffset.x))
					{
						camOffset.x += Time.deltaTime * camSpeed;
					}
				}
				else
				{
					// With neither run direction held, x eases back to rest at camSpeed per second
					// and is clamped so it does not pass it.
					if (camOffset.x > originalOffset.x)
					{
						camOffset.x -= Time.deltaTime * camSpeed;
						if (camOffset.x < originalOffset.x)
						{
							camOffset.x = originalOffset.x;
						}
					}
					
					if (camOffset.x < originalOffset.x)
					{
						camOffset.x += Time.deltaTime * camSpeed;
						if (camOffset.x > originalOffset.x)
						{
							camOffset.x = originalOffset.x;
						}
					}
				}
				// Up raises y toward originalOffset.y + basicOffset.y and Down lowers it toward
				// originalOffset.y - basicOffset.y, each clamped. With neither held, y eases back
				// to rest.
				if (HInput.Key("Up"))
				{
					if (camOffset.y < (originalOffset.y + basicOffset.y))
					{
						camOffset.y += Time.deltaTime * camSpeed;
						if (camOffset.y > (originalOffset.y + basicOffset.y))
						{
							camOffset.y = originalOffset.y + basicOffset.y;
						}
					}
				}
				else if (HInput.Key("Down"))
				{
					if (camOffset.y > (originalOffset.y - basicOffset.y))
					{
						camOffset.y -= Time.deltaTime * camSpeed;
						if (camOffset.y < (originalOffset.y - basicOffset.y))
						{
							camOffset.y = originalOffset.y - basicOffset.y;
						}
					}
				}
				else
				{
					if (camOffset.y > (originalOffset.y))
					{
						camOffset.y -= Time.deltaTime * camSpeed;
						if (camOffset.y < (originalOffset.y))
						{
							camOffset.y = originalOffset.y;
						}
					}
					else if (camOffset.y < (originalOffset.y))
					{
						camOffset.y += Time.deltaTime * camSpeed;
						if (camOffset.y > (originalOffset.y))
						{
							camOffset.y = originalOffset.y;
						}
					}
				}

				Camera gameCamera = this.gameObject.GetComponent<Camera>();

				// Running zooms out toward runningSize * startingSize at sizeingSpeed per second;
				// with a start of 5 and 1.2 that is 6. Releasing shrinks back to startingSize.
				if (HInput.Key("Futas"))
				{
					if (gameCamera.orthographicSize < runningSize * startingSize)
					{
						gameCamera.orthographicSize += Time.deltaTime * sizeingSpeed;
						if (gameCamera.orthographicSize > runningSize * startingSize)
						{
							gameCamera.orthographicSize = runningSize * startingSize;
						}
					}
				}
				else
				{
					if (gameCamera.orthographicSize > startingSize)
					{
						gameCamera.orthographicSize -= Time.deltaTime * sizeingSpeed;
						if (gameCamera.orthographicSize < startingSize)
						{
							gameCamera.orthographicSize = startingSize;
						}
					}
				}
			}
		}
		// z is forced to -100 every frame, whatever z Start gave the camera.
		vecx.z = -100;


		vecx.x += camOffset.x;
		vecx.y += camOffset.y;
		this.gameObject.transform.position = vecx;

	}

	public void Almos()
	{
		cameraBlinks.SetTrigger("almos");
	}

	/// <summary>
	/// Re-enables the animator that InstantBlinks switches off, so animated blinking takes over
	/// again.
	/// </summary>
	public void Blinks(bool on)
	{
		if (cameraBlinks.enabled == false)
		{
			cameraBlinks.enabled = true;
		}
		cameraBlinks.SetBool("blink", on);
	}

	public void BlinksScale(float scale)
	{
		cameraBlinks.SetFloat("blinkScale", scale);
	}

	public void Blinks(bool on, float delay)
	{
		StartCoroutine(BlinkEnum(on, delay));
	}
	IEnumerator BlinkEnum(bool on, float delay)
	{
		yield return new WaitForSeconds(delay);
		Blinks(on);
	}
	public void ZoomTo(Vector2 pos, float size, float time)
	{
		StartCoroutine(ZoomToEnum(pos, size, time));
	}
	/// <summary>
	/// Clearing target stops Kovetes from pulling the camera back. Speeds are chosen to cover the
	/// gap in the given time: from (0,0) to (4,2) over 2 s moves 2 and 1 units per second.
	/// </summary>
	IEnumerator ZoomToEnum(Vector2 pos, float size, float time)
	{
		target = null;
		Vector2 speed = (pos - new Vector2(this.gameObject.transform.position.x, this.gameObject.transform.position.y)) / time;
		float sizeSpeed = (size - Camera.main.orthographicSize) / time;
		while (time > 0)
		{
			time -= Time.deltaTime;
			this.gameObject.transform.Translate(new Vector3(speed.x, speed.y) * Time.deltaTime, Space.World);
			Camera.main.orthographicSize += sizeSpeed * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The animator is switched off so it cannot overwrite the alpha set directly here.
	/// </summary>
	public void InstantBlinks(bool on)
	{
		if (cameraBlinks.enabled == true)
		{
			cameraBlinks.enabled = false;
		}
		Color col = blinkObject.color;
		if (on == true)
		{
			col.a = 1;
		}
		else
		{
			col.a = 0;
		}
		blinkObject.color = col;
	}

	public void CameraShake(float amplitude, float duration, float delay, bool haveSound)
	{
		// An earlier shake still running is stopped, so only one jitters the camera.
		if (shakeRoutine != null)
		{
			StopCoroutine(shakeRoutine);
		}
		shakeRoutine = StartCoroutine(CameraShakeEnum(amplitude, duration, delay, haveSound));
	}

	/// <summary>
	/// The shorter overloads fill in 0.2 amplitude, 1 second, no delay and sound on.
	/// </summary>
	public void CameraShake(float amplitude, float duration, float delay)
	{
		CameraShake(amplitude, duration, delay, true);
	}

	public void CameraShake(float amplitude, float duration)
	{
		CameraShake(amplitude, duration, 0f, true);
	}

	public void CameraShake(float duration)
	{
		CameraShake(0.2f, duration, 0f, true);
	}

	public void CameraShake()
	{
		CameraShake(0.2f, 1f, 0f, true);
	}

	/// <summary>
	/// While shaking with the source enabled, it starts playback and raises the volume by 5 per
	/// second up to 1, so 0 to 1 takes 0.2 s. Otherwise it lowers the volume by 1 per second and
	/// stops playback once the volume reaches 0.
	/// </summary>
	private void CheckShake()
	{
		if(shakeing == true && source.enabled == true)
        {
            if(source.isPlaying == true)
            {
                if (source.volume < 1)
                {
                    source.volume += Time.deltaTime * 5;
                    if (source.volume > 1)
                    {
                        source.volume = 1;
                    }
                }
            }
            else
            {
                source.Play();
            }
        }
        else
        {
            if (source.volume > 0)
            {
                source.volume -= Time.deltaTime;
                if (source.volume < 0)
                {
                    source.volume = 0;
                }
            }
            else
            {
                if(source.isPlaying == true && source.enabled == true)
                {
                    source.Stop();
                }
            }
        }
	}

	/// <summary>
	/// shakeing is set before the delay, so the sound can begin during it. Each step removes the
	/// previous jitter before adding a new one, so the camera keeps its underlying position.
	/// Duration is summed from random waits of up to 0.05 s, averaging about 40 steps per second.
	/// </summary>
	IEnumerator CameraShakeEnum(float amplitude, float duration, float delay, bool haveSound)
	{
        shakeing = true;
		if (haveSound == true)
		{
			source.enabled = true;
		}
		else
		{
			source.enabled = false;
		}
		float curDur = 0f;
		float xPos = 0f;
		float yPos = 0f;
		float waitTime = 0f;
		yield return new WaitForSeconds(delay);
		while (curDur < duration)
		{
			Vector3 posiPos = this.gameObject.transform.position;
			posiPos.x -= xPos;
			posiPos.y -= yPos;

			// Random.value is in 0..1, so each offset is between -amplitude and amplitude.
			xPos = (UnityEngine.Random.value * 2f - 1f) * amplitude;
			yPos = (UnityEngine.Random.value * 2f - 1f) * amplitude;

			posiPos.x += xPos;
			posiPos.y += yPos;
			this.gameObject.transform.position = posiPos;

			waitTime = UnityEngine.Random.value * 0.05f;
			curDur += waitTime;

			yield return new WaitForSeconds(waitTime);
		}
        // Removes the last jitter so the camera ends where it would be without shaking.
        Vector3 pos = this.gameObject.transform.position;
        pos.x -= xPos;
        pos.y -= yPos;
        this.gameObject.transform.position = pos;
        shakeing = false;
	}

	//Ambient Light
	public void AmbientToColor(float duration, Color colorA, Color colorB)
	{
		StartCoroutine(AmbientToColorEnum(duration, colorA, colorB));
	}
	/// <summary>
	/// The blend factor is 1 - remaining / total; with a total of 2 s, after 0.5 s it is 0.25.
	/// Color.Lerp clamps it, so the last step lands on colorB even if the remaining time goes
	/// negative.
	/// </summary>
	IEnumerator AmbientToColorEnum(float duration, Color colorA, Color colorB)
	{
		float fullTime = duration;
		Color curColor;
		while (duration > 0)
		{
			duration -= Time.deltaTime;
			curColor = Color.Lerp(colorA, colorB, 1 - (duration / fullTime));
			RenderSettings.ambientLight = curColor;
			yield return new WaitForEndOfFrame();
		}
	}

	//Audio listener depends from the camera, when no player, camera needs to hear things
	private void SearchAudioListener()
	{
		if (GameObject.FindWithTag("Player") != null)
		{
			if (myAudioListener.enabled == true)
			{
				myAudioListener.enabled = false;
			}
		}
		else
		{
			if (myAudioListener.enabled == false)
			{
				myAudioListener.enabled = true;
			}
		}
	}

	//Takes a screenshot and saves to the device
	public void SaveScreen()
	{
		StartCoroutine(SaveScreenEnum());
	}
	/// <summary>
	/// When either reference is missing, both are taken from the object at GUI/Canvas/bloodEye. If
	/// that object is absent, the call logs a message and does nothing.
	/// </summary>
	public void BloodEye()
	{
        if(bloodEyeAnim == null || bloodEyeAudio == null)
        {
            GameObject becacsorosz = GameObject.Find("GUI/Canvas/bloodEye");
            if (becacsorosz == null)
            {
                Debug.Log("There is no bloodEye GameObject in the scene.");
                return;
            }
            else
            {
                bloodEyeAnim = becacsorosz.GetComponent<Animator>();
                bloodEyeAudio = becacsorosz.GetComponent<AudioSource>();
            }

        }

		bloodEyeAnim.SetTrigger("trigger");
		bloodEyeAudio.Play();
	}
	/// <summary>
	/// Waiting for end of frame lets the frame finish rendering before the capture. Slashes, colons
	/// and spaces in the culture-formatted date are replaced so they form a valid file name.
	/// </summary>
	IEnumerator SaveScreenEnum()
	{
		yield return new WaitForEndOfFrame();

		Texture2D texture = GameSaver.MakeScreenshot();

		string path = Application.persistentDataPath;

		string date = System.DateTime.Now.ToString();
		date = date.Replace("/", "-");
		date = date.Replace(":", "-");
		date = date.Replace(" ", "_");
		path += "/screenshot_" + date + ".jpg";
		FileStream file = new FileStream(path, FileMode.Create);
		byte[] pic = texture.EncodeToJPG(100);
		file.Write(pic, 0, pic.Length);
		file.Close();

	}
	//Turn on or off the Loading Screen GameObject
	public void LoadingScreen(bool on)
	{
		if (on == true)
		{
			TheGame.playerControll = false;
			// Without a valid tip GetATipp gives an empty one, so neither image nor text shows.
			Tipp ti = GetATipp();
			if (ti.image != null)
			{
				tipImage.sprite = ti.image;
				tipImage.enabled = true;
			}
			else
			{
				tipImage.enabled = false;
			}
			if (ti.text == string.Empty || ti.text == null)
			{
				tipText.enabled = false;
			}
			else
			{
				tipText.enabled = true;
				// Text between a pair of # is a key name. It is replaced by the lowercased,
				// filtered name HInput binds to it, wrapped in bold tags. Text after an unclosed #
				// is dropped.
				bool isKey = false;
				string key = string.Empty;
				char[] textChars = ti.text.ToCharArray();
				string finalText = string.Empty;
				for (int i = 0; i < textChars.Length; i++)
				{
					if (isKey == true)
					{
						if (textChars[i] == '#')
						{
							isKey = false;
							key = HInput.Filter(HInput.GetKey(key).ToString().ToLower());
							finalText += "<b>";
							finalText += key;
							finalText += "</b>";
							key = string.Empty;
						}
						else
						{
							key += textChars[i];
						}
					}
					else
					{
						if (textChars[i] == '#')
						{
							isKey = true;
						}
						else
						{
							finalText += textChars[i];
						}
					}
				}
				tipText.text = finalText;
			}
			blackCanvas.SetActive(true);
		}
		else
		{
			TheGame.playerControll = true;
			blackCanvas.SetActive(false);

		}
	}
	Tipp GetATipp()
	{
		Tipp ti = null;
		// Picks at random until a valid tip turns up; with none valid, or none at all, an empty
		// tip.
		if (System.Array.Exists(tips, t => t.isValid()) == false)
		{
			return new Tipp();
		}
		// This loop ends because at least one tip was found valid above.
		while (ti == null)
		{
			int b = UnityEngine.Random.Range(0, tips.Length);
			if (tips[b].isValid() == true)
			{
				ti = tips[b];
			}
		}
		return ti;
	}

	/// <summary>
	/// Only the loadingText child of blackCanvas is looked up; if it is missing, a message is
	/// logged and nothing changes.
	/// </summary>
	public void SetLoadingScreenText(string text)
	{
		Transform objTransform = blackCanvas.transform.Find("loadingText");
		GameObject obj = objTransform != null ? objTransform.gameObject : null;
		if (obj == null)
		{
			Debug.Log("Error: there is no loadingText obj, int the cam...");
		}
		else
		{
			Text txt = obj.GetComponent("Text") as Text;
			txt.text = text;
		}
	}
}
