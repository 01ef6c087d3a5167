/*
 * Runs a branching dialogue whose lines (Szoveg) are found by id and spoken by the participant
 * whose name matches the line's actor, through a TextingCanvas in that object's children. Indit
 * marks the dialogue running, makes it the static activeDialoge, takes control from the player and
 * shows the "start" line. Szoveg.Aktival writes the text, runs immediate effects, then waits for
 * answers or for the Jump key before showing nextSzovegId. The id "END" leads to Stop, which
 * restores control, closes participant canvases and runs endEffect. AutoRun instead plays lines on
 * a timer with no input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

[Serializable]
public class Dialoge : MonoBehaviour {
 public bool removePlayerControll = true;
 /// <summary>
 /// Seconds both wait coroutines pause before they start polling the Jump key.
 /// </summary>
 public float deadTime = .1f;
 public bool autoRun;
 public DialogeStart start;
 public GameObject[] resztvevok;
 public Szoveg[] szovegek;
 [HideInInspector]
 public bool running;
 public DialogeEffect[] endEffect;

 public InfoZone infoZone;

 /// <summary>
 /// Holds one dialogue at a time. Unlock and Locking act on it, and Stop clears it only while it
 /// still points to this instance.
 /// </summary>
 public static Dialoge activeDialoge;

 private void Start () {
  // With autoRun set, the InfoZone component is destroyed at start.
  if (autoRun == true) {
   if (infoZone != null) {
    DestroyObject (infoZone);
   }
  }

  if (start == DialogeStart.OnStart) {
   Indit ();
  }
 }

 public Szoveg GetSzoveg (string id) {
  for (int i = 0; i < szovegek.Length; i++) {
   if (szovegek[i].id == id) {
    return szovegek[i];
   }
  }
  return null;
 }

 private void OnTriggerEnter2D (Collider2D collider) {
  if (collider.gameObject.tag == "Player") {
   PlayerEnter ();
  }
 }

 private void OnTriggerExit2D (Collider2D collider) {
  if (collider.gameObject.tag == "Player") {
   PlayerExit ();
  }
 }

 void PlayerEnter () {
  // Turns off this object's BoxCollider2D so the trigger starts the dialogue on the first entry
  // only; the object must have one.
  this.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
  if (autoRun == true) {
   StartCoroutine (AutoRun ());
  } else {
   // Only Automatikus starts here. Aktivalos is left to a caller of Indit, and OnStart was already
   // handled in Start.
   switch (start) {
    case DialogeStart.Automatikus:
     if (running == false) {
      Indit ();
     }
     break;
    case DialogeStart.Aktivalos:
     break;

   }
  }
 }

 /// <summary>
 /// Each line stays for 0.1 s per character, so a 40-character text shows for 4 s, then 0.5 s pass
 /// before the next one. AutoRun itself does not take player control. The scan over szovegek
 /// continues after a line is shown, so a later entry whose id equals the new textId is shown in
 /// the same pass.
 /// </summary>
 IEnumerator AutoRun () {
  running = true;
  activeDialoge = this;
  string textId = "start";
  while (true) {
   if (textId == "END") {
    break;
   }
   // A line that is missing, or whose actor is missing or has no text canvas, ends the dialogue.
   bool shown = false;
   for (int i = 0; i < szovegek.Length; i++) {
    if (szovegek[i].id == textId) {
     for (int j = 0; j < this.resztvevok.Length; j++) {
      if (this.resztvevok[j].name == szovegek[i].actor) {
       TextingCanvas curCanvas = this.resztvevok[j].GetComponentInChildren<TextingCanvas> ();

       if (curCanvas != null) {
        curCanvas.WriteOut (szovegek[i].text);
        yield return new WaitForSeconds (szovegek[i].text.Length * .1f);
        curCanvas.Off ();
        yield return new WaitForSeconds (.5f);
        textId = szovegek[i].nextSzovegId;
        shown = true;
       }

       break;
      }
     }
    }
   }
   if (shown == false) {
    break;
   }
  }
  Stop ();
 }

 void PlayerExit () {

 }

 public void Indit () {
  running = true;
  activeDialoge = this;
  if (removePlayerControll) {

   TheGame.playerControll = false;
  }
  TheGame.playerCanSpeak = false;
  ShowText ("start");
 }

 string GetId () {
  string id = null;
  id = SceneManager.GetActiveScene ().name + "_dialoge_" + gameObject.name;
  return id;
 }

 /// <summary>
 /// Only the first line with a matching id is used. If no line or actor matches, or the actor has
 /// no canvas, nothing is shown and the dialogue stays running.
 /// </summary>
 public void ShowText (string textId) {
  if (textId == "END") {
   Stop ();
  }
  if (this.szovegek.Length > 0) {

   for (int i = 0; i < szovegek.Length; i++) {
    if (szovegek[i].id == textId) {
     for (int j = 0; j < this.resztvevok.Length; j++) {
      if (this.resztvevok[j].name == szovegek[i].actor) {
       TextingCanvas tCanvas = this.resztvevok[j].GetComponentInChildren<TextingCanvas> ();

       if (tCanvas != null) {
        szovegek[i].Aktival (tCanvas, this);
       }
       break;
      }
     }
     break;
    }
   }
  } else {
   Debug.Log ("Nem volt semmilyen szöveg beállítva!");
   Stop ();
  }
 }

 /// <summary>
 /// Control flags and activeDialoge are reset before endEffect runs, so the effects run with the
 /// dialogue already stopped.
 /// </summary>
 public void Stop () {
  if (removePlayerControll) {
   TheGame.playerControll = true;
  }
  TheGame.playerCanSpeak = true;
  if (this.infoZone != null) {
   if (this.infoZone.enabled == true) {
    CamControll.instance.HideInfo ();
   }
  }
  running = false;
  if (Dialoge.activeDialoge == this) {
   Dialoge.activeDialoge = null;
  }

  for (int i = 0; i < resztvevok.Length; i++) {
   TextingCanvas tCanvas = resztvevok[i].GetComponentInChildren<TextingCanvas> ();
   if (tCanvas != null) {
    tCanvas.Off ();
   }
  }
  for (int i = 0; i < endEffect.Length; i++) {

   endEffect[i].Do ();
  }
 }

 public enum DialogeStart {
  Automatikus,
  Felteteles,
  Aktivalos,
  OnStart
 }

 public void WaitForAnswer (Valasz[] valaszok, DialogeEffect[] effektek) {
  StartCoroutine (WaitForAnserEnum (valaszok, effektek));
 }

 /// <summary>
 /// Polls every fixed update with Key, so a held Jump counts. The answer buttons are built on the
 /// player's canvas with this dialogue, and effects with azonnal false run right after.
 /// </summary>
 IEnumerator WaitForAnserEnum (Valasz[] valaszok, DialogeEffect[] effektek) {
  yield return new WaitForSeconds (deadTime);
  while (true) {
   bool kérdezés = HInput.Key ("Jump");
   if (kérdezés == true) {
    Player.instance.GetComponentInChildren<TextingCanvas> ().CreateButtons (valaszok, this);
    for (int i = 0; i < effektek.Length; i++) {
     if (effektek[i].azonnal == false) {
      effektek[i].Do ();
     }

    }
    break;
   }

   yield return new WaitForFixedUpdate ();
  }
 }

 public void WaitForClick (string nextText, TextingCanvas oldCanvas, DialogeEffect[] effektek) {
  StartCoroutine (WaitForClickEnum (nextText, oldCanvas, effektek));
 }

 /// <summary>
 /// Uses KeyDown, so only a fresh press advances. On the press the old canvas closes and deferred
 /// effects run. "END" calls Stop; otherwise the first line with that id is activated on its
 /// actor's canvas, and if none matches the coroutine just ends.
 /// </summary>
 IEnumerator WaitForClickEnum (string nextText, TextingCanvas oldCanvas, DialogeEffect[] effektek) {
  yield return new WaitForSeconds (deadTime);
  while (true) {
   bool kérdezés = HInput.KeyDown ("Jump");
   if (kérdezés == true) {
    oldCanvas.Off ();
    for (int i = 0; i < effektek.Length; i++) {
     if (effektek[i].azonnal == false) {
      effektek[i].Do ();
     }

    }
    if (nextText == "END") {
     Stop ();
    } else {
     for (int i = 0; i < this.szovegek.Length; i++) {
      if (szovegek[i].id == nextText) {
       for (int j = 0; j < this.resztvevok.Length; j++) {
        if (this.resztvevok[j].name == szovegek[i].actor) {
         TextingCanvas retCanvas = this.resztvevok[j].GetComponentInChildren<TextingCanvas> ();
         szovegek[i].Aktival (retCanvas, this);
         break;
        }
       }
       break;
      }
     }
     break;
    }

    break;
   }

   yield return new WaitForFixedUpdate ();
  }
 }
}

[Serializable]
public class Szoveg {
 public string id;
 public string actor;
 [TextArea]
 public string text;
 public string nextSzovegId;
 public Valasz[] valaszok;
 public DialogeEffect[] effektek;
 /// <summary>
 /// Effects with azonnal true fire as the text appears and the rest fire when the player advances.
 /// Any answers take precedence over nextSzovegId.
 /// </summary>
 public void Aktival (TextingCanvas tCanvas, Dialoge dialoge) {

  tCanvas.WriteOut (text);
  for (int i = 0; i < effektek.Length; i++) {

   if (effektek[i].azonnal == true) {
    effektek[i].Do ();
   }
  }

  if (valaszok.Length > 0) {
   dialoge.WaitForAnswer (valaszok, effektek);
  } else {
   dialoge.WaitForClick (nextSzovegId, tCanvas, effektek);
  }
 }
}
[Serializable]
public class Valasz {
 public string text;
 public string targetId;
 /// <summary>
 /// Set and cleared by the locking and unlock effects.
 /// </summary>
 public bool locked;
 public Feltetel[] feltetelek;

}

[Serializable]
public class DialogeEffect : object {
 public bool azonnal = true;
 public string value;
 public DEffect effectType;
 public enum DEffect {
  trigger, function, endDialoge, disable, unlock, locking, enable, startToAuto, startToAktival, startToFeltetel, SetSpecialSave
 }
 public GameObject targetGameObject;
 /// <summary>
 /// Most types need targetGameObject; unlock, locking and SetSpecialSave use only value.
 /// </summary>
 public void Do () {

  switch (effectType) {
   case DEffect.trigger:
    targetGameObject.GetComponentInChildren<Animator> ().SetTrigger (value);

    break;
   case DEffect.function:
    targetGameObject.SendMessage (value, SendMessageOptions.DontRequireReceiver);
    break;
   case DEffect.endDialoge:
    // Sends "Stop" to the target, which reaches Dialoge.Stop on any Dialoge component there.
    targetGameObject.SendMessage ("Stop", SendMessageOptions.DontRequireReceiver);
    break;
   case DEffect.disable:
    targetGameObject.SetActive (false);
    break;
   case DEffect.enable:
    targetGameObject.SetActive (true);

    break;
   case DEffect.unlock:
    Unlock ();
    break;
   case DEffect.locking:
    Locking ();
    break;
   case DEffect.startToAktival:
    targetGameObject.GetComponent<Dialoge> ().start = Dialoge.DialogeStart.Aktivalos;
    break;
   case DEffect.startToAuto:
    targetGameObject.GetComponent<Dialoge> ().start = Dialoge.DialogeStart.Automatikus;
    break;
   case DEffect.startToFeltetel:
    targetGameObject.GetComponent<Dialoge> ().start = Dialoge.DialogeStart.Felteteles;
    break;
   case DEffect.SetSpecialSave:
    SetSpecialSave ();
    break;
  }
 }

 /// <summary>
 /// Splits value at its first comma, so "door,open" gives ("door", "open"). Later commas are
 /// dropped, so "a,b,c" gives ("a", "bc").
 /// </summary>
 void SetSpecialSave () {
  char[] chars = value.ToCharArray ();
  string s = string.Empty;
  string i = string.Empty;
  bool ind = false;
  for (int j = 0; j < chars.Length; j++) {
   if (chars[j] == ',') {
    ind = true;
   } else if (ind == true) {
    i += chars[j];
   } else {
    s += chars[j];
   }
  }
  TheGame.curSave.AddSpecialSave (s, i);
 }

 /// <summary>
 /// value has the form "lineId[index]", so "q1[2]" clears locked on answer 2 of line q1 in the
 /// active dialogue. Text after "]" joins the id, and a non-numeric index only logs.
 /// </summary>
 void Unlock () {
  char[] chars = value.ToCharArray ();
  string s = string.Empty;
  string i = string.Empty;
  int index = 0;
  bool indx = false;
  for (int j = 0; j < chars.Length; j++) {
   if (chars[j] == char.Parse ("[")) {
    indx = true;
   } else if (chars[j] == char.Parse ("]")) {
    indx = false;
   } else if (indx == true) {
    i += chars[j];
   } else {
    s += chars[j];
   }
  }
  if (int.TryParse (i, out index)) {
   Dialoge.activeDialoge.GetSzoveg (s).valaszok[index].locked = false;
  } else {
   Debug.Log ("Dialogus hiba");
  }
 }
 /// <summary>
 /// Uses the same "lineId[index]" format as Unlock, but sets locked instead of clearing it.
 /// </summary>
 void Locking () {
  char[] chars = value.ToCharArray ();
  string s = string.Empty;
  string i = string.Empty;
  int index = 0;
  bool indx = false;
  for (int j = 0; j < chars.Length; j++) {
   if (chars[j] == char.Parse ("[")) {
    indx = true;
   } else if (chars[j] == char.Parse ("]")) {
    indx = false;
   } else if (indx == true) {
    i += chars[j];
   } else {
    s += chars[j];
   }
  }
  if (int.TryParse (i, out index)) {
   Dialoge.activeDialoge.GetSzoveg (s).valaszok[index].locked = true;
  } else {
   Debug.Log ("Dialogus hiba");
  }
 }
}

[Serializable]
public class Feltetel : object {
 public Feltetel.FeltetelType feltetel;
 public enum FeltetelType {
  HaveItem, DontHaveItem, FlyPotroh
 }
 public string itemId;
 /// <summary>
 /// FlyPotroh holds while the player cannot run; any other type gives false.
 /// </summary>
 public bool ItIsOk () {
  switch (this.feltetel) {
   case FeltetelType.HaveItem:
    if (Inventory.instance.HaveItem (this.itemId)) {
     return true;

    } else {
     return false;
    }

   case FeltetelType.DontHaveItem:
    if (Inventory.instance.HaveItem (this.itemId)) {
     return false;

    } else {
     return true;
    }

   case FeltetelType.FlyPotroh:
    if (Player.instance.canRun == false) {
     return true;

    } else {
     return false;
    }
  }

  return false;
 }
}
