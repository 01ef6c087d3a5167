/*
 * Runs a configurable set of game effects when the player enters the trigger. A fakePlayer
 * collider also fires it when allowed, and setting nemKellCollide fires it once from Update.
 * PlayerEnterEnum first checks its conditions in turn: the canHide check, required items,
 * forbidden items and a required special save. It ends silently on the first one that fails. It
 * then waits delay seconds and applies each configured effect in a fixed order. The order matters,
 * since later effects see earlier results; auto-save comes near the end and one-use deactivation
 * comes last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerZone : MonoBehaviour {
    /// <summary>
    /// Setting this, even at runtime, fires the zone once without a collision; Update clears it
    /// before firing so it fires only one time.
    /// </summary>
    public bool nemKellCollide;
    public bool fakePlayer;
    public float delay;
    [Header("---ANIM---")]
    public GameObject triggeredAnimation;
    [Header("---NEED ITEM---")]
    public bool needFlyPotroh;
    public List<ShortItem> haveItems;
    public List<ShortItem> dontHaveItems;
    [Header("---CameraShake---")]
    public bool cameraShake;
    [Header("---Almos---")]
    public bool almos;
    [Header("---ChangeLight---")]
    public ChangeLight changeLight;
    [Header("---Inventory---")]
    public bool inventory;
    public List<ShortItem> removeItems;
    public List<ShortItem> addItems;
    public string saveInventory;
    public bool clearAfterSave;
    public string loadInventory;
    public bool lockInventory;
    public bool removeWeapon;
    [Header("---ENABLE/DISABLE OBJ---")]
    public bool removeFlyPotroh;
    public List<GameObject> enableObjects;
    public List<GameObject> disableObjects;
    [Header("---Set Position---")]
    public bool setPosition;
    public GameObject[] positionObjs;
    public bool relative;
    [Header("---SPECIALS---")]
    public bool dropSpiderArmor;
    public bool dropOzTetem;
    public Specials special;
    public bool autoSave;
    [Header("---SendMessage---")]
    public GameObject messageTarget;
    public string messageText;
    public string messageValue;
    [Header("---Remove Controll---")]
    public bool removeControll;
    
    [Header("---BASIC---")]
    public bool oneUseOnly = true;
    [Header("---NEED SPECIAL SAVE---")]
	public string needSpecialSaveID = string.Empty;
	public string needSpecialSaveValue = string.Empty;
    [Range(0f, 10f)]
    public float amplitude = 0.2f;
    [Range(0f, 10f)]
    public float duration = 1.0f;
    /// <summary>
    /// Target for setPosition: a world position, or an offset from this zone when relative is set.
    /// </summary>
    public Vector3 newPosition = Vector3.zero;
    [Header("---SetNikiHealth---")]
    public int setHealth = -1;
	[Header("---SPECIAL SAVE---")]
	public string specialSaveId = string.Empty;
    public string specialSaveValue = string.Empty;
    [Header("---Hide / Unhide---")]
    public SetNikiHide setNikiHide = SetNikiHide.None;

    public enum ChangeLight {
        None,
        On,
        Off,
        Reset
    }

    public enum SetNikiHide {
        toHide,
        toUnhide,
        None
    }

    public enum Specials {
        NONE,
        toHalfFly,
        halfFlyTo,
        toFly,
        flyTo
    }
    
    void OnTriggerEnter2D(Collider2D collider) {
        if ((collider.gameObject.tag == "Player")||((fakePlayer)&&(collider.gameObject.tag == "fakePlayer"))) {
            PlayerEnter();
        }
    }

    void PlayerEnter() {
        // Each entry starts its own coroutine, so a multi-use zone entered twice within the delay
        // runs its effects twice.
        StartCoroutine(PlayerEnterEnum());
    }

    IEnumerator PlayerEnterEnum() {
        // With needFlyPotroh set, the zone does nothing while Player.canHide is true.
        if (needFlyPotroh) {
            if (Player.instance.canHide) {
                yield break;
            }
        }
        //have item
        if (haveItems.Count > 0) {
            // Each haveItems entry must pass Inventory.HaveItem with its name and amount, and the
            // first one that fails ends the coroutine; if no Inventory object is found, only an
            // error is logged and the check passes.
            GameObject go = GameObject.Find("Inventory");
            if (go == null) {
                Debug.Log("Hiba! Nincs inventory a jelenetben!!");
            } else {
                Inventory inventory = go.GetComponent("Inventory") as Inventory;
                bool haveRest = true;
                foreach (ShortItem it in haveItems) {
                    bool has = inventory.HaveItem(it.name, it.howMuch);
                    if (!has) {
                        haveRest = false;
                        break;
                    }
                }
                if (!haveRest) {
                    yield break;
                }
            }
        } 
        
        // The reverse check: if any dontHaveItems entry passes HaveItem, the coroutine ends; this
        // check uses Inventory.instance rather than a scene lookup.
        if (dontHaveItems.Count > 0) {
            bool dontHasRest = false;
            foreach (ShortItem it in dontHaveItems) {
                bool hasIt = Inventory.instance.HaveItem(it.name, it.howMuch);
                if (hasIt) {
                    dontHasRest = true;
                    break;
                }
            }
            if (dontHasRest) {
                yield break;
            }
        }

        //special save
		if (needSpecialSaveID != string.Empty) {
			// With no current save the requirement is skipped and the zone fires. With an empty
			// needSpecialSaveValue, the entry only has to exist; otherwise both sides are
			// upper-cased, so a stored "open" matches "OPEN".
			if (TheGame.curSave != null) {
				if ((needSpecialSaveValue == string.Empty)||(needSpecialSaveValue == null)) {
					if (TheGame.curSave.GetSpecialSave(needSpecialSaveID) == null) {
						yield break;
					}
				} else {
					if (TheGame.curSave.GetSpecialSave(needSpecialSaveID) == null) {
						yield break;
					}
					if (TheGame.curSave.GetSpecialSave(needSpecialSaveID).ToUpper() != needSpecialSaveValue.ToUpper()) {
						yield break;
					}
				}
			}
		}
		
        // Every check runs before this wait, so changes to items or saves during the delay are not
        // checked again.
        yield return new WaitForSeconds(delay);
        //ANIMATION
        if(triggeredAnimation != null){
            // Sets the Animator trigger named trigger on triggeredAnimation; a missing Animator
            // only logs an error.
            Animator myAnim = triggeredAnimation.GetComponent("Animator") as Animator;
            if(myAnim == null){
                Debug.Log("Hiba. A " + triggeredAnimation.name + "-objecten nincs Animator componens!!");
            }else {
                myAnim.SetTrigger("trigger");
            }
        }

        //Camera Shake
        if (cameraShake) {
            // Uses the main camera's CamControll with this zone's amplitude and duration, while
            // Almos goes through the static CamControll.instance.
            CamControll camControll = Camera.main.GetComponent("CamControll") as CamControll;
            if (camControll == null) {
                Debug.Log("CamControll not found on controll...");
            } else {
                camControll.CameraShake(amplitude, duration);
            }
        }

        //Almos
        if (almos) {
            CamControll.instance.Almos();
        }

        //CHANGE LIGHT
        if (changeLight == ChangeLight.Off) {
            // Switching the light off also turns an oillampon item back into oillamp, taken from
            // TheGame's item list.
            GameObject pl = GameObject.FindWithTag("Player");
            if (pl == null) {
                Debug.Log("Player Not Found!");
            } else {
                Player p = pl.GetComponent("Player") as Player;
                p.SwitchLight(false);
                if (Inventory.instance.HaveItem("oillampon", 1)) {
                    Inventory.instance.RemoveItem(new ShortItem("oillampon", 1));
                    Inventory.instance.AddItem(TheGame.instance.GetItem("oillamp")); //if you add the item manualy, you have to add in TheGame instance. 
                }
            }
        } else if (changeLight == ChangeLight.On) {
            GameObject pl = GameObject.FindWithTag("Player");
            if (pl == null) {
                Debug.Log("Player Not Found!");
            } else {
                string lampItem = Player.instance.lampItem.name;
                Inventory inv = Inventory.instance;
                // The light only switches on if the inventory holds the player's current lamp
                // item.
                if (inv.HaveItem(lampItem)) {
                    Player.instance.SwitchLight(true);
                }
            }
        } else if (changeLight == ChangeLight.Reset) {
            GameObject pl = GameObject.FindWithTag("Player");
            if (pl == null) {
                Debug.Log("Player Not Found!");
            } else {
                Player p = pl.GetComponent("Player") as Player;
                p.ResetLight();
            }
        }

        //Remove item
        if (removeItems.Count > 0) {
            // Removals run before additions, so one zone can take items away and hand out others
            // in a single trigger.
            GameObject zsak = GameObject.Find("Inventory");
            if (zsak == null) {
                Debug.Log("There Is No Inventory in the Scene!!!");
            } else {
                Inventory zs = zsak.GetComponent("Inventory") as Inventory;
                foreach (ShortItem it in removeItems) {
                    zs.RemoveItem(it);
                }
            }
        }
        //add item
        if (addItems.Count > 0) {
            GameObject zsak = GameObject.Find("Inventory");
            if (zsak == null) {
                Debug.Log("There Is No Inventory in the Scene!!!");
            } else {
                Inventory zs = zsak.GetComponent("Inventory") as Inventory;
                foreach (ShortItem it in addItems) {
                    zs.AddItem(it.ToItem());
                }
            }
        }
        // The inventory is stored under the saveInventory key before any loadInventory runs, so
        // one zone can stash the current inventory and restore a different one. clearAfterSave
        // then empties the inventory, turns off the light and destroys the weapon.
        if (saveInventory != string.Empty) {
            Inventory.instance.MakeSpecialSave(saveInventory);
            if (clearAfterSave) {
                Inventory.instance.Clear();
                Inventory.instance.ReOrderSlots();
                Player.instance.lightOn = false;
                if (Player.instance.myWeapon != null) {
                    Destroy(Player.instance.myWeapon);
                }
            }
        }
        if (loadInventory != string.Empty) {
            Inventory.instance.LoadSpecailSave(loadInventory);
        }
        if (setHealth != -1) {
            Player.instance.health = setHealth;
        }
        // Locking also deactivates the inventory object itself.
        if (lockInventory) {
            Inventory.instance.locked = true;
            Inventory.instance.gameObject.SetActive(false);
        }

        if (removeWeapon) {
            Player.instance.DisableWeapon();
        }

        //enable obj
        if (enableObjects.Count > 0) {
            // Null entries are skipped, so unassigned or destroyed objects in the list do not stop
            // the rest from being set.
            foreach (GameObject obj in enableObjects) {
                if (obj != null) {
                    obj.SetActive(true);
                }
            }
        }
        //disable obj
        if (disableObjects.Count > 0) {
            foreach (GameObject obj in disableObjects) {
                if (obj != null) {
                    obj.SetActive(false);
                }
            }
        }
        
        if (dropOzTetem) {
            Player.instance.OzTetem();
        }

        //change position
        if (setPosition) {
            // With relative set, every object goes to this zone's position plus newPosition,
            // otherwise to newPosition itself; e.g. a zone at (5, 0, 0) with newPosition (0, 2, 0)
            // places them at (5, 2, 0).
            for (int i = 0; i < positionObjs.Length; i++) {
                if (relative) {
                    positionObjs[i].transform.position = gameObject.transform.position + newPosition;
                } else {
                    positionObjs[i].transform.position = newPosition;
                }
            }
        }

        if(removeFlyPotroh){
            Player.instance.LegyPotroh();
        }

        if (dropSpiderArmor) {
            Player.instance.DropArmors();
        }

        //specials
        switch (special) {
            case Specials.toHalfFly:
                Player.instance.SetHalfFly(true);
                break;
            case Specials.halfFlyTo:
                Player.instance.SetHalfFly(false);
                break;
            case Specials.toFly:
                Player.instance.SetNikiFly(true);
                break;
            case Specials.flyTo:
                Player.instance.SetNikiFly(false);
                break;
        }

		//special save
		if (specialSaveId != string.Empty) {
			// An empty value, or no current save, skips the special save write.
			if (specialSaveValue != string.Empty && TheGame.curSave != null) {
				TheGame.curSave.AddSpecialSave(specialSaveId, specialSaveValue);
			}
		}

        //send message
        if ((messageTarget != null) && (messageText != string.Empty)) {
            // SendMessage calls the method named messageText on the components of messageTarget,
            // with messageValue as a string argument when set; DontRequireReceiver means no error
            // is raised if no component has that method.
            if (messageValue == string.Empty) {
                messageTarget.SendMessage(messageText, SendMessageOptions.DontRequireReceiver);
            } else {
                messageTarget.SendMessage(messageText, messageValue, SendMessageOptions.DontRequireReceiver);
            }
        }

        //SET HIDE
        if (setNikiHide == SetNikiHide.toHide) {
            Player.instance.SetHide(true);
        } else if(setNikiHide == SetNikiHide.toUnhide){
            Player.instance.SetHide(false);
        }

        //Remove Controll
        if (removeControll) {
            TheGame.playerControll = false;
        }

        //auto save
        if (autoSave) {
            // Auto-save runs after nearly all other effects, so the saved state already includes
            // their changes.
            TheGame.instance.AutoSave();
        }

        //after all:
        if (oneUseOnly) {
            // Deactivation comes last so a one-use zone finishes all of its effects first, then
            // stops reacting to further entries.
            gameObject.SetActive(false);
        }
    }

    void Update() {
        if (nemKellCollide) {
            nemKellCollide = false;
            PlayerEnter();
        }
    }
}
