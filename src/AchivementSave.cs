/*
 * Holds the player's achievement progress as serializable save data and grants each achievement
 * when its progress reaches a target. Egg, box and hospital room targets are the lengths of the
 * master lists on TheGame.instance, the picture target is totalPicture, and house rooms need all
 * seven flags set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AchivementSave {
    public bool rootDamage;

    //HouseRooms
    public bool[] houseRooms = new bool[7];

    //HousePictures
    public List<string> housePictures = new List<string>();
    int totalPicture = 12;

    //ach_spiderEggs
    public List<string> pokPetek = new List<string>();

    //ach_boxAndGlass
    public List<string> boxAndGlass = new List<string>();

    //ach_hospitalRooms
    public List<string> hospitalRooms = new List<string>();

    public void AddPete(string peteName) {
        if (pokPetek == null) {
            return;
        }
        // No duplicate check here, so every call raises the count; e.g. with 5 registered eggs the
        // fifth call logs 5/5 and activates. An empty master list lets the first call activate.
        pokPetek.Add(peteName);
        Debug.Log("<color=orange>Achivement updated. PokPetek:" + pokPetek.Count + "/" + TheGame.instance.allPokPete.Count + "</color>");

        if (pokPetek.Count >= TheGame.instance.allPokPete.Count) {
            Steam.ActivateAchivement(Steam.Achivement.ach_spiderEggs);
        }
    }

    public void AddHospitalRoom(string roomName) {
        if (hospitalRooms == null) {
            return;
        }
        // Repeat visits are dropped before counting, so re-entering a room never inflates the
        // total.
        foreach (string s in hospitalRooms) {
            if(s == roomName) {
                Debug.Log("This room already added to the achivements.");
                return;
            }
        }
        hospitalRooms.Add(roomName);

        if (hospitalRooms.Count >= TheGame.instance.allHospitalRooms.Count) {
            Steam.ActivateAchivement(Steam.Achivement.ach_hospitalRooms);
        }
    }

    public void AddBox(string boxName) {
        if (boxAndGlass == null) {
            return;
        }
        boxAndGlass.Add(boxName);
        Debug.Log("<color=orange>Achivement updated. Box and Glass:" + boxAndGlass.Count + "/" + TheGame.instance.allBoxes.Count + "</color>");

        if (boxAndGlass.Count >= TheGame.instance.allBoxes.Count) {
            Steam.ActivateAchivement(Steam.Achivement.ach_boxAndGlass);
        }
    }

    public void AddHousePicture(string name) {
        if(housePictures == null) {
            return;
        }
        foreach (string s in housePictures) {
            if (s == name) {
                Debug.Log("This Picture already wieved!");
                return;
            } 
        }
        housePictures.Add(name);
        // The log shows a fixed 12 rather than totalPicture, so changing the target leaves this
        // text unchanged.
        Debug.Log("<color=orange>PictureAdded: " + name + " " + housePictures.Count + "/12</color>");
        if (housePictures.Count >= totalPicture) {
            Steam.ActivateAchivement(Steam.Achivement.ach_housePictures);
        }
    }

    public void AddHouseRoomVisited(string nameOfRoom) {
        switch (nameOfRoom) {
            case "lvlNiki01":
                houseRooms[0] = true;
                break;

            case "lvlNiki_folyoso":
                houseRooms[1] = true;
                break;

            case "lvlNiki_folyoso_b":
                houseRooms[2] = true;
                break;

            case "lvlNiki_furdo":
                houseRooms[3] = true;
                break;

            case "lvlNiki_konyha":
                houseRooms[4] = true;
                break;

            case "lvlNiki_wc_a":
                houseRooms[5] = true;
                break;

            case "lvlNiki_szoba02":
                houseRooms[6] = true;
                break;

            // An unknown scene name sets no flag, but the check below still runs.
            default:
                Debug.Log("There is match in house rooms in the archivements: " + nameOfRoom);
                break;
        }
        CheckHouseRoomsArchivement();
    }

    public void CheckHouseRoomsArchivement() {
        // Returns at the first unset flag; e.g. six of seven true still grants nothing.
        foreach(bool b in houseRooms) {
            if(b == false) {
                return;
            }
        }
        Steam.ActivateAchivement(Steam.Achivement.ach_houseRooms);
    }

}
