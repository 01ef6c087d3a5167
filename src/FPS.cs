/*
 * Registers with Console.instance, hides itself unless the static on is set, and shows the floor
 * of 1/deltaTime, so a 0.016 s frame shows 62.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {	
	public static bool on = false;	
	public Text textObj;

	void Start(){
		Console.instance.fpsObj = this;

		if( !on ){
			gameObject.SetActive( false );
		}
	}

	void Update(){
		float next = 1.0f / Time.deltaTime; 
		
		next = Mathf.Floor(next);
		
		textObj.text = next.ToString();	
	}
}
