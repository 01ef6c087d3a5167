using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The company name set in the player settings is shown here.
        gameObject.GetComponent<Text>().text = Application.companyName;
	}
	
}
