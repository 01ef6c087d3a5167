/*
 * At start, compares each listed event's trigged flag with the global event of the same name from
 * TheGame.GetEvent, and applies the enable and disable lists for every match.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldEventManipulator : MonoBehaviour {

    public List<WorldEvent> requiredEvents;
    public List<GameObject> enableObjs;
    public List<GameObject> disableObjs;

    void Start () {
        foreach(WorldEvent we in requiredEvents) {
            WorldEvent worldEvent = TheGame.GetEvent(we.name);
            if(worldEvent == null) {
                // An unknown name ends Start, skipping later entries.
                return;
            }
            if(worldEvent.trigged == we.trigged) {
                //Enable
                foreach(GameObject go in enableObjs) {
                    go.SetActive(true);
                }

                //Disable
                foreach (GameObject go in disableObjs) {
                    go.SetActive(false);
                }
            }
        }
	}
	
}
