/*
 * Feeds achievement progress from a scene object, choosing its behaviour by the thisAchivement
 * value set on it. Start reports house room, hospital room and root achievements, Update watches
 * the player cross psychoMuterObj on x to award the running achievement after a delay, and
 * ActivateHousePicAchivement records a picture when called. The other public methods edit master
 * lists on the TheGame prefab, keyed by scene name plus TheGame.GetFullName of this object;
 * AchivementSave measures the player's progress against lists of the same names.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AchivementHandler : MonoBehaviour {

    /// <summary>
    /// Start, Update and ActivateHousePicAchivement each act only for their own achievement values
    /// and ignore the rest.
    /// </summary>
    public Steam.Achivement thisAchivement;
    public GameObject psychoMuterObj;
    /// <summary>
    /// Set when the delayed award starts and never cleared, so the award coroutine starts at most
    /// once per component instance.
    /// </summary>
    Coroutine atszaladRoutine;
    public Steam.Achivement setAchivement;
    public string thisHouse = string.Empty;
    public string housePicId = string.Empty;

    public float leutesTuleles = 1f;

    /// <summary>
    /// Holds last frame's side: true means the player's x was not greater than psychoMuterObj's x.
    /// </summary>
    bool lastTimeJobbra = true;

    // Use this for initialization
    void Start () {
        // Repeats are harmless: a house room flag is simply set again and AddHospitalRoom skips
        // stored names. Values not listed do nothing here.
        switch (thisAchivement) {
            case Steam.Achivement.ach_houseRooms:
                TheGame.curSave.achSave.AddHouseRoomVisited(thisHouse); 
                return;
            case Steam.Achivement.ach_agak:

                // Granted as soon as this object starts, provided the save has recorded no root
                // damage.
                if (!TheGame.curSave.achSave.rootDamage) {
                    Steam.ActivateAchivement(Steam.Achivement.ach_agak);
                }
                return;
            case Steam.Achivement.ach_hospitalRooms:
                TheGame.curSave.achSave.AddHospitalRoom(SceneManager.GetActiveScene().name);
                return;
        }
    }
	
	// Update is called once per frame
	void Update () {

        if(thisAchivement == Steam.Achivement.ach_karfutas) {

            bool jobbra = true;
            if (Player.instance.transform.position.x > psychoMuterObj.transform.position.x) {
                jobbra = false;
            }

            bool tovabbMegy = false;
            // tovabbMegy is true only when the side changed since last frame, i.e. the player
            // crossed the object; e.g. lastTimeJobbra true and jobbra false is a crossing.
            if( (lastTimeJobbra == true && jobbra == true) || (lastTimeJobbra == false && jobbra == false)) {
                tovabbMegy = false;
            } else {
                tovabbMegy = true;
            }

            // Stored before the check below so the next frame compares against this frame even
            // when no award starts.
            lastTimeJobbra = jobbra;

            // Everything must hold on the crossing frame itself: player active, running and in the
            // Natural state, psychoMuterObj active, and no award started yet.
            if ((Player.instance != null && Player.instance.gameObject.activeSelf == true) && psychoMuterObj.activeSelf && Player.instance.running && Player.instance.state == Player.State.Natural && tovabbMegy == true && atszaladRoutine == null) {
                atszaladRoutine = StartCoroutine(AtszaladEnum());
            }
        }
	}

    IEnumerator AtszaladEnum() {
        yield return new WaitForSeconds(leutesTuleles);
        // Megcsináljuk, hogy a fogyatkozásba ne aktiválódjon.
        if(Player.instance.health > 0) {
            Steam.ActivateAchivement(Steam.Achivement.ach_karfutas);
        }
    }

    public void ActivateHousePicAchivement() {
        if(thisAchivement == Steam.Achivement.ach_housePictures) {
            // AddHousePicture drops ids already stored, so repeated calls count once.
            TheGame.curSave.achSave.AddHousePicture(housePicId);
        }
    }

    public void AddHospitalRoom() {
        // Edits allHospitalRooms on the component from TheGame.GetPrefabComp; AchivementSave reads
        // a list of that name from TheGame.instance as its target count.
        string scene = SceneManager.GetActiveScene().name;

        TheGame _theGame = TheGame.GetPrefabComp();
        foreach (string s in _theGame.allHospitalRooms) {
            if (s == scene) {
                Debug.Log("<color=red>This room is already on the list. </color>" + scene + "/" + _theGame.allHospitalRooms.Count);
                return;
            }
        }
        _theGame.allHospitalRooms.Add(scene);
        Debug.Log("<color=green>The room added to the List. </color>" + scene + "/" + _theGame.allHospitalRooms.Count);
    }

    public void RemoveHospitalRoom() {
        string scene = SceneManager.GetActiveScene().name;

        TheGame _theGame = TheGame.GetPrefabComp();
        foreach (string s in _theGame.allHospitalRooms) {
            if (s == scene) {
                // Returning right after Remove is required: continuing a foreach over a List after
                // changing it throws InvalidOperationException.
                _theGame.allHospitalRooms.Remove(scene);
                Debug.Log("<color=green>The room removed from the list. </color>" + scene + "/" + _theGame.allHospitalRooms.Count);
                return;
            }
        }
        Debug.Log("<color=red>There is no room with this name on the list. </color>" + scene);
    }

    public void AddPokpete() {
        // This key must match the string Torheto passes to AchivementSave.AddPete, or broken eggs
        // never reach the registered total.
        string thisPete = SceneManager.GetActiveScene().name + TheGame.GetFullName(this.gameObject);

        GameObject _prefab = Resources.Load("TheGame") as GameObject;
        if(_prefab == null) {
            Debug.Log("Obj Not Found");
        }
        TheGame _theGame = _prefab.GetComponent<TheGame>();
        foreach(string s in _theGame.allPokPete) {
            if (s == thisPete) {
                Debug.Log("This spider egg is already in the list.");
                return;
            }
        }
        // Each new key raises the total that AchivementSave.AddPete must reach.
        _theGame.allPokPete.Add(thisPete);
        Debug.Log("<color=green>Spider egg added to the list with name:" + thisPete + " Total Eggs:" + _theGame.allPokPete.Count + "</color>");
        _theGame = null;
    }

    public void AddBox() {
        TheGame _theGame = TheGame.GetPrefabComp();
        string thisBox = SceneManager.GetActiveScene().name + TheGame.GetFullName(this.gameObject);
        foreach (string s in _theGame.allBoxes) {
            if (s == thisBox) {
                Debug.Log("<color=green>This Box is already on the list.</color>");
                return;
            }
        }
        // allBoxes length is the target AchivementSave.AddBox compares with, so each breakable box
        // must be registered once.
        _theGame.allBoxes.Add(thisBox);
        Debug.Log("<color=green>This box added to the list.</color>");
        Debug.Log(thisBox + " " + _theGame.allBoxes.Count);
    }

    public void RemoveBox() {
        TheGame _theGame = TheGame.GetPrefabComp();
        string thisBox = SceneManager.GetActiveScene().name + TheGame.GetFullName(this.gameObject);
        foreach (string s in _theGame.allBoxes) {
            if (s == thisBox) {
                _theGame.allBoxes.Remove(thisBox);
                Debug.Log("<color=red>Box removed from the list.</color>");
                Debug.Log(thisBox + " " + _theGame.allBoxes.Count);
                return;
            }
        }
        Debug.Log("<color=red>The box was not on the list.</color>");
    }

    /// <summary>
    /// Only logs whether this object's key is registered and the list size; nothing is changed.
    /// </summary>
    public void CheckBox() {
        TheGame _theGame = TheGame.GetPrefabComp();
        string thisBox = SceneManager.GetActiveScene().name + TheGame.GetFullName(this.gameObject);
        foreach (string s in _theGame.allBoxes) {
            if (s == thisBox) {
                Debug.Log("<color=green>The box is on the list. </color>" + _theGame.allBoxes.Count);
                return;
            }
        }
        Debug.Log("<color=red>The box is not on the list. </color>" + _theGame.allBoxes.Count);
    }

    public void RemovePokpete() {
        string thisPete = SceneManager.GetActiveScene().name + TheGame.GetFullName(this.gameObject);

        GameObject _prefab = Resources.Load("TheGame") as GameObject;
        if (_prefab == null) {
            Debug.Log("Obj Not Found");
        }
        TheGame _theGame = _prefab.GetComponent<TheGame>();
        foreach (string s in _theGame.allPokPete) {
            if (s == thisPete) {
                _theGame.allPokPete.Remove(thisPete);
                Debug.Log("<color=red>Spider egg removed from the list. with name:" + thisPete + " Total Eggs:" + _theGame.allPokPete.Count+"</color>");
                return;
            }
        }
        Debug.Log("There was no spider egg with this name on the list.");
        _theGame = null;
    }

    public void CheckThisPete() {
        string thisPete = SceneManager.GetActiveScene().name + TheGame.GetFullName(this.gameObject);

        GameObject _prefab = Resources.Load("TheGame") as GameObject;
        if (_prefab == null) {
            Debug.Log("Obj Not Found");
        }
        TheGame _theGame = _prefab.GetComponent<TheGame>();
        foreach (string s in _theGame.allPokPete) {
            if (s == thisPete) {
                Debug.Log("<color=green>Spider egg found on the list. with name:" + thisPete + " Total Eggs:" + _theGame.allPokPete.Count + "</color>");
                return;
            }
        }
        Debug.Log("<color=red>Spider egg not found on the list. with name:" + thisPete + "\nTotal Eggs:" + _theGame.allPokPete.Count + "</color>");
        _theGame = null;
    }

}
