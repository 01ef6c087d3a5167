/*
 * Keeps per-language tables that map an id to a display text and rewrites text fields on scene
 * objects from them. Load fills the tables from the "Magyar" and "English" XML resources, and
 * SearchComponents can add every text it finds in a hierarchy under both languages. ApplyLangTexts
 * walks the "Main" hierarchy and swaps each known text for its entry in the chosen language. An id
 * is the 32-digit hex MD5 of the source text, unless the text already appears in a table, in which
 * case that entry's id is reused. This lets text already shown in one language be mapped back to
 * its id and switched again.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public static class Languange {

	/// <summary>
	/// One LangTextList per language name; AddText keeps at most one list per name, while Load
	/// replaces the whole collection each time it runs.
	/// </summary>
	private static List<LangTextList> textLists = new List<LangTextList>();

	/// <summary>
	/// Set to true at the end of Load and never reset here, so it only records that Load has
	/// finished at least once.
	/// </summary>
	public static bool loaded = false;

	/// <summary>
	/// Only objects tagged "langProtected" lose entries. Each text they hold is hashed with GetMD5
	/// and that id is removed from every language list, so other objects showing the same text also
	/// stop being translated. The checks mirror SearchComponents field for field.
	/// </summary>
	private static void RemoveLangProtected(GameObject obj) {
		if(obj.tag == "langProtected") {
			Dialoge dObj = obj.GetComponent<Dialoge>();
			if(dObj != null) {
				for(int i = 0; i < dObj.szovegek.Length; i++) {
					//Szoveg
					RemoveFromList(GetMD5(dObj.szovegek[i].text));
					//Valaszok
					for(int j = 0; j < dObj.szovegek[i].valaszok.Length; j++) {
						RemoveFromList(GetMD5(dObj.szovegek[i].valaszok[j].text));
					}
				}
			}
			InfoZone infoObj = obj.GetComponent<InfoZone>();
			if(infoObj != null) {
				RemoveFromList(GetMD5(infoObj.info));
			}
			KodePanel kodeObj = obj.GetComponent<KodePanel>();
			if(kodeObj != null) {
				RemoveFromList(GetMD5(kodeObj.kode));
			}
			Rajztabla tablaObj = obj.GetComponent<Rajztabla>();
			if(tablaObj != null) {
				RemoveFromList(GetMD5(tablaObj.megfejtes));
				for(int i = 0; i < tablaObj.rajzok.Length; i++) {
					RemoveFromList(GetMD5(tablaObj.rajzok[i].answers));
				}
			}
			ObjectViewer viewObj = obj.GetComponent<ObjectViewer>();
			if(viewObj != null) {
				RemoveFromList(GetMD5(viewObj.megnezSzoveg));
			}
			Ajto ajtoObj = obj.GetComponent<Ajto>();
			if(ajtoObj != null) {
				RemoveFromList(GetMD5(ajtoObj.openText));
				RemoveFromList(GetMD5(ajtoObj.worksText));
				RemoveFromList(GetMD5(ajtoObj.notWorksText));
				RemoveFromList(GetMD5(ajtoObj.brokenText));
				for(int i = 0; i < ajtoObj.fakeKeys.Length; i++) {
					RemoveFromList(GetMD5(ajtoObj.fakeKeys[i].description));
				}
			}
			//Text
			Text textObj = obj.GetComponent<Text>();
			// Text components whose parent is named "textCanvas" are left out here, just as
			// ApplyTextToObj and SearchComponents leave them out.
			if(textObj != null && obj.transform.parent.name != "textCanvas") {
				RemoveFromList(GetMD5(textObj.text));
			}
			//TextMesh
			TextMesh text3dObj = obj.GetComponent<TextMesh>();
			if(text3dObj != null) {
				RemoveFromList(GetMD5(text3dObj.text));
			}
			//ItemInfo
			ItemInfo itemInfoObj = obj.GetComponent<ItemInfo>();
			if(itemInfoObj != null) {
				RemoveFromList(GetMD5(itemInfoObj.itemInfo));
			}
			//Say
			SayZone sayObj = obj.GetComponent<SayZone>();
			if(sayObj != null) {
				RemoveFromList(GetMD5(sayObj.say));
			}
			//Kapcsolo
			Kapcsolo kapcsObj = obj.GetComponent<Kapcsolo>();
			if(kapcsObj != null) {
				RemoveFromList(GetMD5(kapcsObj.kapcsolText));
				// An empty says string is skipped, so the id of the empty string is never removed.
				if(kapcsObj.says != string.Empty) {
					RemoveFromList(GetMD5(kapcsObj.says));
				}
			}
			//Pickable
			Pickable pickObj = obj.GetComponent<Pickable>();
			if(pickObj != null) {
				RemoveFromList(GetMD5(pickObj.pickUpText));
			}
			//Tolhato
			Tolhato tolhatoObj = obj.GetComponent<Tolhato>();
			if(tolhatoObj != null) {
				RemoveFromList(GetMD5(tolhatoObj.tolText));
			}
			//OtherSayzone
			OtherSayZone otherObj = obj.GetComponent<OtherSayZone>();
			if(otherObj != null) {
				RemoveFromList(GetMD5(otherObj.say));
			}
			//Animation helper
			AnimationHelper animHelpObj = obj.GetComponent<AnimationHelper>();
			if(animHelpObj != null) {
				for(int i = 0; i < animHelpObj.says.Length; i++) {
					RemoveFromList(GetMD5(animHelpObj.says[i]));
				}
			}
			//Inavadasi zone
			EnterinZoneForHideingZone enterObj = obj.GetComponent<EnterinZoneForHideingZone>();
			if(enterObj != null) {
				RemoveFromList(GetMD5(enterObj.enterString));
				RemoveFromList(GetMD5(enterObj.cantHideText));
				RemoveFromList(GetMD5(enterObj.exitString));
			}
		}
		//Children
		for(int i = 0; i < obj.transform.childCount; i++) {
			RemoveLangProtected(obj.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Removes the first entry with this id from each language list, so each list loses at most one
	/// entry per call.
	/// </summary>
	private static void RemoveFromList(string id) {
		foreach(LangTextList list in textLists) {
			foreach(IdText idt in list.texts) {
				if(idt.id == id) {
					list.texts.Remove(idt);
					// Leaving the inner loop right after Remove is required, because continuing a
					// foreach over a List that has just changed throws InvalidOperationException.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Needs Load to have run first: with no lists, GetText returns null for every id and every
	/// field keeps its current text. Falls back to "Magyar" when Options.instance is missing, and
	/// does nothing but log when no "Main" object exists.
	/// </summary>
	public static void ApplyLangTexts() {
		GameObject main = GameObject.Find("Main");
		if(main != null) {
			if(Options.instance != null) {
				ApplyTextToObj (main, Options.instance.languange);
			} else {
				ApplyTextToObj(main, "Magyar");
				Debug.Log("Options is null, set languange to Magyar.");
			}
		} else {
			Debug.Log("Main not found in scene: " + SceneManager.GetActiveScene().name);
		}
	}

	/// <summary>
	/// For each object not tagged "langProtected", every supported component field is hashed,
	/// looked up in lang, and overwritten only when a translation exists. A null result leaves the
	/// field unchanged, so untranslated texts stay as they are. Because GetMD5 maps text that is
	/// already translated back to its id, running this again with another language switches the
	/// text over instead of losing the match.
	/// </summary>
	private static void ApplyTextToObj(GameObject root, string lang) {
		if(root.tag != "langProtected") {
			//Player
			Player playerObj = root.GetComponent<Player>();
			if(playerObj != null) {
				string res = null;
				res = GetText(GetMD5(playerObj.hungry), lang);
				if(res != null) playerObj.hungry = res;
				res = GetText(GetMD5(playerObj.notHungry), lang);
				if(res != null) playerObj.notHungry = res;
				res = GetText(GetMD5(playerObj.cantReachText), lang);
				if(res != null) playerObj.cantReachText = res;
			}
			//dialogeObject
			Dialoge dObj = root.GetComponent<Dialoge>();
			if(dObj != null) {
				for(int i = 0; i < dObj.szovegek.Length; i++) {
					//Szoveg
					string res = GetText(GetMD5(dObj.szovegek[i].text), lang);
					if(res != null) dObj.szovegek[i].text = res;
					//Valaszok
					for(int j = 0; j < dObj.szovegek[i].valaszok.Length; j++) {
						res = GetText(GetMD5(dObj.szovegek[i].valaszok[j].text), lang);
						if(res != null) dObj.szovegek[i].valaszok[j].text = res;
					}
				}
			}
			//Ajto
			Ajto ajtoObj = root.GetComponent<Ajto>();
			if(ajtoObj != null) {
				string res = GetText(GetMD5(ajtoObj.openText), lang);
				if(res != null) ajtoObj.openText = res;
				res = GetText(GetMD5(ajtoObj.worksText), lang);
				if(res != null) ajtoObj.worksText = res;
				res = GetText(GetMD5(ajtoObj.notWorksText), lang);
				if(res != null) ajtoObj.notWorksText = res;
				res = GetText(GetMD5(ajtoObj.brokenText), lang);
				if(res != null) ajtoObj.brokenText = res;
				for(int i = 0; i < ajtoObj.fakeKeys.Length; i++) {
					res = GetText(GetMD5(ajtoObj.fakeKeys[i].description), lang);
					if(res != null) ajtoObj.fakeKeys[i].description = res;
				}
			}
			//Text
			Text textObj = root.GetComponent<Text>();
			if(textObj != null && root.transform.parent.name != "textCanvas") {
				string res = GetText(GetMD5(textObj.text), lang);
				if(res != null) textObj.text = res;
			}
			//KodePanel
			KodePanel kodeObj = root.GetComponent<KodePanel>();
			if(kodeObj != null) {
				string res = GetText(GetMD5(kodeObj.kode), lang);
				if(res != null) kodeObj.kode = res;
			}
			//Rajztabla
			Rajztabla tablaObj = root.GetComponent<Rajztabla>();
			if(tablaObj != null) {
				string res = GetText(GetMD5(tablaObj.megfejtes), lang);
				if(res != null) tablaObj.megfejtes = res;
				for(int i = 0; i < tablaObj.rajzok.Length; i++) {
					res = GetText(GetMD5(tablaObj.rajzok[i].answers), lang);
					if(res != null) tablaObj.rajzok[i].answers = res;
				}
			}
			//InfoZone
			InfoZone infoObj = root.GetComponent<InfoZone>();
			if(infoObj != null) {
				string res = GetText(GetMD5(infoObj.info), lang);
				if(res != null) infoObj.info = res;
			}
			//ObjectViewer
			ObjectViewer viewObj = root.GetComponent<ObjectViewer>();
			if(viewObj != null) {
				string res = GetText(GetMD5(viewObj.megnezSzoveg), lang);
				if(res != null) viewObj.megnezSzoveg = res;
			}
			//TextMesh
			TextMesh text3dObj = root.GetComponent<TextMesh>();
			if(text3dObj != null) {
				string res = GetText(GetMD5(text3dObj.text), lang);
				if(res != null) text3dObj.text = res;
			}
			//ItemInfo
			ItemInfo itemInfoObj = root.GetComponent<ItemInfo>();
			if(itemInfoObj != null) {
				string res = GetText(GetMD5(itemInfoObj.itemInfo), lang);
				if(res != null) itemInfoObj.itemInfo = res;
			}
			//Say
			SayZone sayObj = root.GetComponent<SayZone>();
			if(sayObj != null) {
				string res = GetText(GetMD5(sayObj.say), lang);
				if(res != null) sayObj.say = res;
			}
			//Kapcsolo
			Kapcsolo kapcsObj = root.GetComponent<Kapcsolo>();
			if(kapcsObj != null) {
				string res = GetText(GetMD5(kapcsObj.kapcsolText), lang);
				if(res != null) kapcsObj.kapcsolText = res;
				if(kapcsObj.says != string.Empty) {
					res = GetText(GetMD5(kapcsObj.says), lang);
					if(res != null) kapcsObj.says = res;
				}
			}
			//Items
			if(TheGame.instance != null) {
				foreach(Item item in TheGame.instance.items) {
					string res = GetText(GetMD5(item.itemName), lang);
					if(res != null) item.itemName = res;
					if(item.description != string.Empty) {
						res = GetText(GetMD5(item.description), lang);
						if(res != null) item.description = res;
					}
					// Runs once per item, and only while an object named "Inventory" is present,
					// so the inventory can rebuild its shown texts after names change.
					if(GameObject.Find("Inventory") != null)
						Inventory.instance.LangReset();
				}
			}
			//CamControll
			if(CamControll.instance != null) {
				for(int i = 0; i < CamControll.instance.tips.Length; i++) {
					string res = GetText(GetMD5(CamControll.instance.tips[i].text), lang);
					if(res != null) CamControll.instance.tips[i].text = res;
				}
			}
			//Cookbook
			if(TheGame.instance != null) {
				for(int i = 0; i < TheGame.instance.cookBook.defaultFails.Length; i++) {
					string res = GetText(GetMD5(TheGame.instance.cookBook.defaultFails[i]), lang);
					if(res != null) TheGame.instance.cookBook.defaultFails[i] = res;
				}
			}
			//Pickable
			Pickable pickObj = root.GetComponent<Pickable>();
			if(pickObj != null) {
				string res = GetText(GetMD5(pickObj.pickUpText), lang);
				if(res != null)  pickObj.pickUpText = res;
			}
			//Tolhato
			Tolhato tolhatoObj = root.GetComponent<Tolhato>();
			if(tolhatoObj != null) {
				string res = GetText(GetMD5(tolhatoObj.tolText), lang);
				if(res != null) tolhatoObj.tolText = res;
			}
			//OtherSayzone
			OtherSayZone otheObj = root.GetComponent<OtherSayZone>();
			if(otheObj != null) {
				string res = GetText(GetMD5(otheObj.say), lang);
				if(res != null) otheObj.say = res;
			}
			//Animation helper
			AnimationHelper animHelpObj = root.GetComponent<AnimationHelper>();
			if(animHelpObj != null) {
				for(int i = 0; i < animHelpObj.says.Length; i++) {
					string res = GetText(GetMD5(animHelpObj.says[i]), lang);
					if(res != null) animHelpObj.says[i] = res;
				}
			}
			//Inavadasi zone
			EnterinZoneForHideingZone enterObj = root.GetComponent<EnterinZoneForHideingZone>();
			if(enterObj != null) {
				string res = GetText(GetMD5(enterObj.enterString), lang);
				if(res != null) enterObj.enterString = res;
				res = GetText(GetMD5(enterObj.cantHideText), lang);
				if(res != null) enterObj.cantHideText = res;
				res = GetText(GetMD5(enterObj.exitString), lang);
				if(res != null) enterObj.exitString = res;
			}
		}
		//Children
		for(int i = 0; i < root.transform.childCount; i++) {
			ApplyTextToObj(root.transform.GetChild(i).gameObject, lang);
		}
	}

	/// <summary>
	/// Gathers texts rather than applying them: each field is registered under both "Magyar" and
	/// "English" with its current text as the value. AddText ignores ids a list already holds, so
	/// entries from Load or an earlier pass win over what is found here.
	/// </summary>
	private static void SearchComponents(GameObject obj) {
		if(obj.tag != "langProtected") {
			//Player
			Player playerObj = obj.GetComponent<Player>();
			if(playerObj != null) {
				//Eng Hungary
				AddText(GetMD5(playerObj.hungry), "Magyar", playerObj.hungry);
				AddText(GetMD5(playerObj.hungry), "English", playerObj.hungry);
				//Not eng Hungary
				AddText(GetMD5(playerObj.notHungry), "Magyar", playerObj.notHungry);
				AddText(GetMD5(playerObj.notHungry), "English", playerObj.notHungry);
				//Can reach text
				AddText(GetMD5(playerObj.cantReachText), "Magyar", playerObj.cantReachText);
				AddText(GetMD5(playerObj.cantReachText), "English", playerObj.cantReachText);
			}
			//dialogeObject
			Dialoge dObj = obj.GetComponent<Dialoge>();
			if(dObj != null) {
				for(int i = 0; i < dObj.szovegek.Length; i++) {
					//Szoveg
					AddText(GetMD5(dObj.szovegek[i].text), "Magyar", dObj.szovegek[i].text);
					AddText(GetMD5(dObj.szovegek[i].text), "English", dObj.szovegek[i].text);
					//Valaszok
					for(int j = 0; j < dObj.szovegek[i].valaszok.Length; j++) {
						AddText(GetMD5(dObj.szovegek[i].valaszok[j].text), "Magyar", dObj.szovegek[i].valaszok[j].text);
						AddText(GetMD5(dObj.szovegek[i].valaszok[j].text), "English", dObj.szovegek[i].valaszok[j].text);
					}
				}
			}
			//Ajto
			Ajto ajtoObj = obj.GetComponent<Ajto>();
			if(ajtoObj != null) {
				AddText(GetMD5(ajtoObj.openText), "Magyar", ajtoObj.openText);
				AddText(GetMD5(ajtoObj.openText), "English", ajtoObj.openText);
				AddText(GetMD5(ajtoObj.worksText), "Magyar", ajtoObj.worksText);
				AddText(GetMD5(ajtoObj.worksText), "English", ajtoObj.worksText);
				AddText(GetMD5(ajtoObj.notWorksText), "Magyar", ajtoObj.notWorksText);
				AddText(GetMD5(ajtoObj.notWorksText), "English", ajtoObj.notWorksText);
				AddText(GetMD5(ajtoObj.brokenText), "Magyar", ajtoObj.brokenText);
				AddText(GetMD5(ajtoObj.brokenText), "English", ajtoObj.brokenText);
				for(int i = 0; i < ajtoObj.fakeKeys.Length; i++) {
					AddText(GetMD5(ajtoObj.fakeKeys[i].description), "Magyar", ajtoObj.fakeKeys[i].description);
					AddText(GetMD5(ajtoObj.fakeKeys[i].description), "English", ajtoObj.fakeKeys[i].description);
				}
			}
			//Text
			Text textObj = obj.GetComponent<Text>();
			if(textObj != null && obj.transform.parent.name != "textCanvas") {
				AddText(GetMD5(textObj.text), "Magyar", textObj.text);
				AddText(GetMD5(textObj.text), "English", textObj.text);
			}
			//KodePanel
			KodePanel kodeObj = obj.GetComponent<KodePanel>();
			if(kodeObj != null) {
				AddText(GetMD5(kodeObj.kode), "Magyar", kodeObj.kode);
				AddText(GetMD5(kodeObj.kode), "English", kodeObj.kode);
			}
			//Rajztabla
			Rajztabla tablaObj = obj.GetComponent<Rajztabla>();
			if(tablaObj != null) {
			    //Megfejtes
				AddText(GetMD5(tablaObj.megfejtes), "Magyar", tablaObj.megfejtes);
				AddText(GetMD5(tablaObj.megfejtes), "English", tablaObj.megfejtes);
				//Rajzok
				for(int i = 0; i < tablaObj.rajzok.Length; i++) {
					AddText(GetMD5(tablaObj.rajzok[i].answers), "Magyar", tablaObj.rajzok[i].answers);
					AddText(GetMD5(tablaObj.rajzok[i].answers), "English", tablaObj.rajzok[i].answers);
				}
			}
			//ObjectViewer
			ObjectViewer viewObj = obj.GetComponent<ObjectViewer>();
			if(viewObj != null) {
				AddText(GetMD5(viewObj.megnezSzoveg), "Magyar", viewObj.megnezSzoveg);
				AddText(GetMD5(viewObj.megnezSzoveg), "English", viewObj.megnezSzoveg);
			}
			//InfoZone
			InfoZone infoObj = obj.GetComponent<InfoZone>();
			if(infoObj != null) {
				AddText(GetMD5(infoObj.info), "Magyar", infoObj.info);
				AddText(GetMD5(infoObj.info), "English", infoObj.info);
			}
			//TextMesh
			TextMesh text3dObj = obj.GetComponent<TextMesh>();
			if(text3dObj != null) {
				AddText(GetMD5(text3dObj.text), "Magyar", text3dObj.text);
				AddText(GetMD5(text3dObj.text), "English", text3dObj.text);
			}
			//ItemInfo
			ItemInfo itemInfoObj = obj.GetComponent<ItemInfo>();
			if(itemInfoObj != null) {
				AddText(GetMD5(itemInfoObj.itemInfo), "Magyar", itemInfoObj.itemInfo);
				AddText(GetMD5(itemInfoObj.itemInfo), "English", itemInfoObj.itemInfo);
			}
			//Say
			SayZone sayObj = obj.GetComponent<SayZone>();
			if(sayObj != null) {
				AddText(GetMD5(sayObj.say), "Magyar", sayObj.say);
				AddText(GetMD5(sayObj.say), "English", sayObj.say);
			}
			//Kapcsolo
			Kapcsolo kapcsObj = obj.GetComponent<Kapcsolo>();
			if(kapcsObj != null) {
				//kapcsol
				AddText(GetMD5(kapcsObj.kapcsolText), "Magyar", kapcsObj.kapcsolText);
				AddText(GetMD5(kapcsObj.kapcsolText), "English", kapcsObj.kapcsolText);
				//says
				if(kapcsObj.says != string.Empty) {
					AddText(GetMD5(kapcsObj.says), "Magyar", kapcsObj.says);
					AddText(GetMD5(kapcsObj.says), "English", kapcsObj.says);
				}
			}
			//Items
			if(Resources.FindObjectsOfTypeAll<TheGame>().Length > 0) {
				TheGame obj2 = Resources.FindObjectsOfTypeAll<TheGame>()[0];
				foreach(Item item in obj2.items) {
					AddText(GetMD5(item.itemName), "Magyar", item.itemName);
					AddText(GetMD5(item.itemName), "English", item.itemName);
					if(item.description != string.Empty) {
						AddText(GetMD5(item.description), "Magyar", item.description);
						AddText(GetMD5(item.description), "English", item.description);
					}
				}
			}
			//Cookbook
			if(Resources.FindObjectsOfTypeAll<TheGame>().Length > 0) {
				TheGame obj2 = Resources.FindObjectsOfTypeAll<TheGame>()[0];
				for(int i = 0; i < obj2.cookBook.defaultFails.Length; i++) {
					AddText(GetMD5(obj2.cookBook.defaultFails[i]), "Magyar", obj2.cookBook.defaultFails[i]);
					AddText(GetMD5(obj2.cookBook.defaultFails[i]), "English", obj2.cookBook.defaultFails[i]);
				}
			}
			//CamControll
			CamControll camObj = Camera.main != null ? Camera.main.GetComponent<CamControll>() : null;
			if(camObj != null) {
				for(int i = 0; i < camObj.tips.Length; i++) {
					AddText(GetMD5(camObj.tips[i].text), "Magyar", camObj.tips[i].text);
					AddText(GetMD5(camObj.tips[i].text), "English", camObj.tips[i].text);
				}
			}
			//Pickable
			Pickable pickObj = obj.GetComponent<Pickable>();
			if(pickObj != null) {
				AddText(GetMD5(pickObj.pickUpText), "Magyar", pickObj.pickUpText);
				AddText(GetMD5(pickObj.pickUpText), "English", pickObj.pickUpText);
			}
			//Tolhato
			Tolhato tolhatoObj = obj.GetComponent<Tolhato>();
			if(tolhatoObj != null) {
				AddText(GetMD5(tolhatoObj.tolText), "Magyar", tolhatoObj.tolText);
				AddText(GetMD5(tolhatoObj.tolText), "English", tolhatoObj.tolText);
			}
			//OtherSayZone
			OtherSayZone otherObj = obj.GetComponent<OtherSayZone>();
			if(otherObj != null) {
				AddText(GetMD5(otherObj.say), "Magyar", otherObj.say);
				AddText(GetMD5(otherObj.say), "English", otherObj.say);
			}
			//Animation helper
			AnimationHelper animHelpObj = obj.GetComponent<AnimationHelper>();
			if(animHelpObj != null) {
				for(int i = 0; i < animHelpObj.says.Length; i++) {
					AddText(GetMD5(animHelpObj.says[i]), "Magyar", animHelpObj.says[i]);
					AddText(GetMD5(animHelpObj.says[i]), "English", animHelpObj.says[i]);
				}
			}
			//Inavadasi zone
			EnterinZoneForHideingZone enterObj = obj.GetComponent<EnterinZoneForHideingZone>();
			if(enterObj != null) {
				//Enter string
				AddText(GetMD5(enterObj.enterString), "Magyar", enterObj.enterString);
				AddText(GetMD5(enterObj.enterString), "English", enterObj.enterString);
				//Cant hide text
				AddText(GetMD5(enterObj.cantHideText), "Magyar", enterObj.cantHideText);
				AddText(GetMD5(enterObj.cantHideText), "English", enterObj.cantHideText);
				//Exit
				AddText(GetMD5(enterObj.exitString), "Magyar", enterObj.exitString);
				AddText(GetMD5(enterObj.exitString), "English", enterObj.exitString);
			}
		}
		//Children
		for(int i = 0; i < obj.transform.childCount; i++) {
			SearchComponents(obj.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Returns a fixed list of the two names that Load reads and SearchComponents writes to.
	/// </summary>
	public static List<string> GetLanguanges() {
		return new List<string>() { "Magyar", "English" };
	}

	/// <summary>
	/// First looks the text up in every list and returns the id of the first entry whose text
	/// matches exactly. Otherwise it hashes the UTF-8 bytes with MD5 and writes each of the 16
	/// bytes as two lowercase hex digits.
	/// </summary>
	public static string GetMD5(string input) {
		string saved = GetMD5fromFile(input);
		if(saved != null) return saved;
		UTF8Encoding enc = new UTF8Encoding();
		byte[] srcData = enc.GetBytes(input);
		MD5 md5 = MD5.Create();
		byte[] destData = md5.ComputeHash(srcData);
		string d1 = string.Empty;
		for(int i = 0; i < destData.Length; i++) {
			// Convert.ToString with base 16 drops leading zeros, so byte 10 gives "a" and PadLeft
			// turns it into "0a", keeping every byte at two characters.
			d1 += Convert.ToString(destData[i], 16).PadLeft(2, '0');
		}
		// Sixteen bytes of two digits each already make 32 characters, so this padding leaves the
		// result unchanged.
		return d1.PadLeft(32, '0');
	}

	/// <summary>
	/// Searches the lists in order and each list's entries in order, so when the same text is
	/// stored under several ids the first one found is returned.
	/// </summary>
	private static string GetMD5fromFile(string input) {
		foreach(LangTextList list in textLists) {
			foreach(IdText idt in list.texts) {
				if(idt.text == input) {
					return idt.id;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Only the first list with a matching language name is searched. Null means either the
	/// language has no list or the id is not in it; callers treat both cases as "keep the current
	/// text".
	/// </summary>
	public static string GetText(string id, string lang) {
		foreach(LangTextList list in textLists) {
			if(list.lang == lang) {
				foreach(IdText idt in list.texts) {
					if(idt.id == id) {
						return idt.text;
					}
				}
				return null;
			}
		}
		return null;
	}

	/// <summary>
	/// The first text stored for an id is kept and later calls with the same id do nothing. An
	/// unknown language gets a new list that starts with this entry.
	/// </summary>
	public static void AddText(string id, string lang, string text) {
		foreach(LangTextList list in textLists) {
			if(list.lang == lang) {
				//Control
				foreach(IdText t in list.texts) {
					if(t.id == id) return;
				}
				IdText txt = new IdText(id, text);
				list.texts.Add(txt);
				return;
			}
		}
		LangTextList newList = new LangTextList(lang);
		textLists.Add(newList);
		IdText newTxt = new IdText(id, text);
		newList.texts.Add(newTxt);
	}

	/// <summary>
	/// Discards all existing lists, including anything added by AddText, and rebuilds them from the
	/// two resources. Each file needs a root element "TheOverdreamer_languages" with a "Lang"
	/// attribute, and "Text" children that each have "ID" and "Text" attributes.
	/// </summary>
	public static void Load() {
		//ADD MATYAR LANGUANGE
		textLists = new List<LangTextList>();
		XmlDocument xmlDoc = new XmlDocument();
		TextAsset magyarLang = Resources.Load("Magyar") as TextAsset;
		if(magyarLang == null) {
			Debug.Log("File Not foud");
		}
		xmlDoc.LoadXml(magyarLang.text);
		XmlNode listNode = xmlDoc.SelectSingleNode("TheOverdreamer_languages");
		if(listNode != null) {
			// The list is named after the file's Lang attribute, not the resource name, so GetText
			// and ApplyLangTexts match against that attribute value.
			LangTextList textList = new LangTextList(listNode.Attributes["Lang"].Value);
			textLists.Add(textList);
			XmlNodeList langNodes = listNode.SelectNodes("Text");
			foreach(XmlNode nd in langNodes) {
				IdText idText = new IdText(nd.Attributes["ID"].Value, nd.Attributes["Text"].Value);
				textList.texts.Add(idText);
			}
		}
		//ADD ENGLISH LANGUANGE
		xmlDoc = new XmlDocument();
		TextAsset angolLang = Resources.Load("English") as TextAsset;
		xmlDoc.LoadXml(angolLang.text);
		listNode = xmlDoc.SelectSingleNode("TheOverdreamer_languages");
		if(listNode != null) {
			LangTextList textList = new LangTextList(listNode.Attributes["Lang"].Value);
			textLists.Add(textList);
			XmlNodeList langNodes = listNode.SelectNodes("Text");
			foreach(XmlNode nd in langNodes) {
				IdText idText = new IdText(nd.Attributes["ID"].Value, nd.Attributes["Text"].Value);
				textList.texts.Add(idText);
			}
		}
		// Set only after both files have been read, since an exception while loading leaves this
		// line unreached.
		loaded = true;
        Console.Log("Languanges Loaded");
	}

	public static void Save() {
	}
}

/// <summary>
/// One translation entry: id is the hash or file key that GetText and RemoveFromList match on, and
/// text is the string shown for it.
/// </summary>
[System.Serializable]
public class IdText {

	public string id;
	public string text;

	public IdText(string newId, string newText) {
		id = newId;
		text = newText;
	}
}

/// <summary>
/// All entries for one language, kept in the order they were added, which is also the order GetText
/// and GetMD5 search them.
/// </summary>
[System.Serializable]
public class LangTextList {

	public string lang;
	public List<IdText> texts = new List<IdText>();

	public LangTextList(string newLang) {
		lang = newLang;
	}
}
