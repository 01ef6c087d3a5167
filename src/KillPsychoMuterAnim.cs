/*
 * Holds hooks that set this object's Animator parameters, play step and camera-shake effects and
 * show related objects in the psycho kill scene. End gives control back, writes the outcome to the
 * current save and deactivates the sequence.
 */
using UnityEngine;

public class KillPsychoMuterAnim : MonoBehaviour {

	public GameObject realPsychoMuter;
	public GameObject fejcsap;
	public AudioSource stepSource, shootAudio;
	Animator myAnim;

	void Start () {
		myAnim = gameObject.GetComponent<Animator> ();
	}

	public void DisablePsychoMuter () {
		realPsychoMuter.SetActive (false);
	}

	public void Shoot () {
		myAnim.SetTrigger ("lo");
	}

	public void Lablogatas() {
		myAnim.SetTrigger ("lablogatas");
	}

	public void Step () {
		CamControll.instance.CameraShake (0.1f, 0.3f, 0, false);
		stepSource.Play ();
	}

	public void SetPsychoState (int toState) {
		myAnim.SetInteger ("psychoState", toState);
	}

	public void SetShotGun (int on) {
		// 0 turns the shotgun off; any other value turns it on.
		if (on == 0) {
			myAnim.SetBool ("shotgun", false);
		} else {
			myAnim.SetBool ("shotgun", true);
		}
	}

	public void StartFejcsap () {
		fejcsap.SetActive (true);
	}

	public void End () {
		TheGame.playerControll = true;
		TheGame.curSave.AddSpecialSave ("psychoKilled", "true");
		TheGame.curSave.AddSpecialSave ("killPlayer", "false");
		gameObject.SetActive (false);
	}

}
