/*
 * Load-game menu listing saves from GameLoader as text buttons cloned from a hidden template, at
 * most twelve at a time. With more saves than that, the Csuszka slider is shown and sized, and
 * Update rebuilds the list whenever its curIndex differs from the shown start index. Each button
 * carries its SavedGame for LoadGameButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadGameLvl : MonoBehaviour {
	public Text saveTitle;
	public Text saveDate;
	public Text basicButton; 
	public Csuszka csuszka;
	private int showIndex;
	private List<Text> createdButtons = new List<Text>();
	private GameLoader gameLoader = new GameLoader();
	private List<SavedGame> savedGames;
	private int maximumButtons = 12;

	void Start()  {
		basicButton.gameObject.SetActive(false);
		savedGames = gameLoader.GetSaves();
		if(savedGames.Count > maximumButtons) {
		  csuszka.gameObject.SetActive(true);
		  csuszka.SetSizes(savedGames.Count);
		} else {
		  csuszka.gameObject.SetActive(false);
		}
		CreateLoadGameButtons(0);
    }
  	void Update()  {
		if (csuszka.gameObject.activeSelf) {
			CheckShowState();
		}
    }	

	void CheckShowState() {
		if (showIndex != csuszka.curIndex) {
			CreateLoadGameButtons(csuszka.curIndex);
		}
	}

	/// <summary>
	/// Re-reads the saves and returns to the first page.
	/// </summary>
	public void UpdateList() {
		savedGames = gameLoader.GetSaves();
		if (savedGames.Count > maximumButtons) {
		  csuszka.gameObject.SetActive(true);
		  csuszka.SetSizes(savedGames.Count);
		} else {
		  csuszka.gameObject.SetActive(false);
		}
		CreateLoadGameButtons(0);
	}

	/// <summary>
	/// Destroys the previous buttons, then clones one per save from beginIndex until twelve exist
	/// or saves run out; each row sits 50 units below the one before, so the third is 100 below the
	/// template.
	/// </summary>
	void CreateLoadGameButtons(int beginIndex) {
		showIndex = beginIndex;
		foreach (Text t in createdButtons) {
			Destroy(t.gameObject);
		}
		createdButtons = new List<Text>();
		
		for (int i=beginIndex; i < savedGames.Count; i++) {
			if (createdButtons.Count < maximumButtons) {
				GameObject objB = GameObject.Instantiate(basicButton.gameObject);
				objB.transform.SetParent(basicButton.gameObject.transform.parent,false);
				objB.SetActive(true);
				objB.name = "saveButton " + i.ToString();
				Text text = objB.GetComponent<Text>();
				text.text = savedGames[i].saveName;
				// eltolás
				RectTransform newTransform = objB.GetComponent<RectTransform>();
				Vector2 anchoredPosition = newTransform.anchoredPosition;
				anchoredPosition.y += createdButtons.Count*-50;
				newTransform.anchoredPosition = anchoredPosition;
				
				LoadGameButton loadGameButton = objB.GetComponent<LoadGameButton>();
				loadGameButton.mySave = savedGames[i];
				
				createdButtons.Add(text);
			} else {
				break;
			}
		}
	}
}
