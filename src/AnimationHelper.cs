/*
 * Bundles small one-step actions, each a public method taking no argument or one string or float,
 * that change global game state: the Player and CamControll singletons, TheGame flags, the
 * inventory, audio, active objects and the loaded scene. A few methods share fields and need a set
 * order. SetMessageValue sets the argument that SendMessage passes. SetTextingCanvas picks the
 * canvas that Say writes to, and Say steps through says with sayIndex until ResetSayInt rewinds
 * it.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimationHelper : MonoBehaviour {
 public TextingCanvas textingCanvas;
 public string[] says;
 /// <summary>
 /// Index of the next entry of says. Say reads it and then adds one, so it must stay below
 /// says.Length.
 /// </summary>
 int sayIndex;
 public string goToLvl;
 public ShortItem[] removeItems;
 public int egeszSzam;
 public GameObject enableObj;
 public GameObject disableObj;
 [Header ("---MUSIC---")]
 public AudioSource myAudio;

 [Header ("---SendMessage---")]
 public GameObject messageTarget;
 /// <summary>
 /// An empty value makes SendMessage send without an argument; any other text is passed along as a
 /// string.
 /// </summary>
 public string value = string.Empty;

 public void SetNikiHealth () {
  Player.instance.health = egeszSzam;
 }
 /// <summary>
 /// Has the same signature as the inherited Component.SendMessage(string), so it hides that method
 /// for calls made through this type. With value "3", the target's receiving method gets the string
 /// "3", and DontRequireReceiver keeps a target without that method from raising an error.
 /// </summary>
 public void SendMessage (string message) {
  if (messageTarget != null && message != string.Empty) {
   if (value != string.Empty) {
    messageTarget.SendMessage (message, value, SendMessageOptions.DontRequireReceiver);
   } else {
    messageTarget.SendMessage (message, SendMessageOptions.DontRequireReceiver);
   }
  }
 }

 public void PlayerSetActive (string on) {
  // bool.Parse takes "true" or "false" in any letter case; other text throws FormatException.
  Player.instance.gameObject.SetActive (bool.Parse (on));
 }

 public void SetMessageValue (string newvalue) {
  value = newvalue;
 }
 public void RemovePlayerControll () {
  TheGame.playerControll = false;
 }
 public void SetCameraZoom (float zoom) {
  Camera.main.orthographicSize = zoom;
 }
 public void EnableObj () {
  if (enableObj != null) {
   enableObj.SetActive (true);
  }
 }
 public void PlayMusic () {
  if (myAudio != null) {
   myAudio.Play ();
  }
 }
 public void StopMusic () {
  if (myAudio != null) {
   myAudio.Stop ();
  }
 }
 public void AddCameraOffsetY (float offset) {
  // Adds to the stored offset, so repeated calls accumulate.
  CamControll.instance.originalOffset.y += offset;
 }
 public void RemovePlayerWeapon () {
  Destroy (Player.instance.myWeapon);
 }
 public void RemoveItems () {
  for (int i = 0; i < removeItems.Length; i++) {
   Inventory.instance.RemoveItem (removeItems[i]);
  }
 }
 public void AddPlayerControll () {
  TheGame.playerControll = true;
 }
 public void HidePlayer () {
  Player.instance.gameObject.SetActive (false);
 }
 public void UnHidePlayer () {
  Player.instance.gameObject.SetActive (true);
 }

 public void CanSave () {
  TheGame.canSave = true;
 }
 public void CantSave () {
  TheGame.canSave = false;
 }

 public void NikiRetteg () {
  Player.instance.SetNikiFear ();
 }

 public void CameraBlinksOn () {
  CamControll.instance.Blinks (true);
 }
 public void CameraBlinksOff () {
  CamControll.instance.Blinks (false);
 }
 public void CameraAlmos () {
  CamControll.instance.Almos ();
 }
 public void SetCameraBlinkScale (string scale) {
  CamControll.instance.BlinksScale (float.Parse (scale, CultureInfo.InvariantCulture));
 }
 /// <summary>
 /// Expects "x,y,size,time" with dot decimals, so "1.5,-2,4,0.8" gives ZoomTo((1.5, -2), 4, 0.8). A
 /// comma after the fourth field only logs, and later characters keep joining time, so "1,2,3,4,5"
 /// gives time 45. An empty field makes float.Parse throw.
 /// </summary>
 public void CameraZoomTo (string target) {

  string s1 = string.Empty;
  string s2 = string.Empty;
  string s3 = string.Empty;
  string s4 = string.Empty;
  string mod = "x";
  for (int i = 0; i < target.Length; i++) {
   if (target[i] == ',') {
    switch (mod) {
     case "x":
      mod = "y";
      break;
     case "y":
      mod = "size";
      break;
     case "size":
      mod = "time";
      break;
     default:
      Debug.Log ("<color=red>Hiba van az animator helper, CameraZoomTo string paraméterben</color>");
      break;
    }
   } else {

    switch (mod) {
     case "x":
      s1 += target[i];
      break;
     case "y":
      s2 += target[i];
      break;
     case "size":
      s3 += target[i];
      break;
     case "time":
      s4 += target[i];
      break;
    }
   }
  }

  CamControll.instance.ZoomTo (new Vector2 (float.Parse (s1, CultureInfo.InvariantCulture), float.Parse (s2, CultureInfo.InvariantCulture)), float.Parse (s3, CultureInfo.InvariantCulture), float.Parse (s4, CultureInfo.InvariantCulture));
 }

 public void DisableObj () {
  // Requires disableObj to be assigned.
  disableObj.SetActive (false);
 }
 public void InstantBlinksOn () {
  CamControll.instance.InstantBlinks (true);
 }
 public void InstantBlinksOff () {
  CamControll.instance.InstantBlinks (false);
 }
 public void SetTextingCanvas (string canvasName) {
  // Searches this object and then its descendants depth-first. If nothing matches, textingCanvas
  // keeps its previous value.
  GameObject go = GetChildByName (this.gameObject, canvasName);
  if (go != null) {
   textingCanvas = go.GetComponent<TextingCanvas> ();
  }
 }
 GameObject GetChildByName (GameObject root, string name) {
  if (root.name == name) {
   return root;
  }
  for (int i = 0; i < root.transform.childCount; i++) {
   GameObject go = GetChildByName (root.transform.GetChild (i).gameObject, name);
   if (go != null) {
    return go;
   }
  }
  return null;
 }
 public void ResetSayInt () {
  sayIndex = 0;
 }
 public void Say () {
  // Needs textingCanvas set and sayIndex within the bounds of says.
  textingCanvas.Say (says[sayIndex]);
  sayIndex++;
 }

 public void GoToLvl () {
  Debug.Log (goToLvl);
  SceneManager.LoadScene (goToLvl);
 }
 public void MakeSave () {
  TheGame.instance.AutoSave ();
 }
 public void DisableThis () {
  gameObject.SetActive (false);
 }
}
