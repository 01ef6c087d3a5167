/*
 * Numbered arrival point that Ajto.NextLvl looks up by no; logs when another scene instance shares
 * its number. Awake clears prefab only on instances, so assets are skipped.
 */
using UnityEngine;

public class StartingPos : MonoBehaviour {
	public int no = -1;
	[HideInInspector]
	public bool prefab = true;

	void Awake () {
		prefab = false;
	}
	
	void Start () {
		StartingPos[] objs = Resources.FindObjectsOfTypeAll(typeof(StartingPos)) as StartingPos[];
		foreach (StartingPos g in objs) {
			if (!g.prefab) {
				if(g != this) {
					if(g.no == no) {
						Debug.Log("Id not unique " + no);
					}
				}
			}
		}
	}
}
