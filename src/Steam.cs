/*
 * Maps the Achivement values to achievement id strings, chooses a reward item for each, and passes
 * activation and status checks to the GooglePlay singleton. Values without an id map to null, and
 * ActivateAchivement skips those.
 */
using UnityEngine;

public static class Steam {

	public enum Achivement { ach_none, ach_houseRooms, ach_housePictures, ach_spiderEggs, ach_boxAndGlass, ach_agak,
						ach_hospitalRooms, ach_karfutas, ach_hiddenLvl, Deaktivate, Aktivate };

	public static string GetAchId( Achivement curAch ) {

		switch( curAch ) {
		case Achivement.ach_houseRooms:
			return "ACHIEVEMENT_ID_HOUSE_ROOMS";
		case Achivement.ach_housePictures:
			return "ACHIEVEMENT_ID_HOUSE_PICTURES";
		case Achivement.ach_spiderEggs:
			return "ACHIEVEMENT_ID_SPIDER_EGGS";
		case Achivement.ach_boxAndGlass:
			return "ACHIEVEMENT_ID_BOX_AND_GLASS";
		case Achivement.ach_agak:
			return "ACHIEVEMENT_ID_AGAK";
		case Achivement.ach_hospitalRooms:
			return "ACHIEVEMENT_ID_HOSPITAL_ROOMS";
		case Achivement.ach_karfutas:
			return "ACHIEVEMENT_ID_KARFUTAS";
		case Achivement.ach_hiddenLvl:
			return "ACHIEVEMENT_ID_HIDDEN_LVL";
		}

		// ach_none, Deaktivate and Aktivate end up here.
		return null;

	}

	public static void WhatIsMyName() {
		Debug.Log( "GooglePlay Archivement Start()" );
	}

	public static Item GetRewardFor( Achivement ach ) {

		// By default the reward is one mandarin. ach_agak and ach_karfutas give one redMandarin,
		// ach_boxAndGlass gives two redMandarins, and ach_spiderEggs gives two mandarins.
		string itemID 	= "mandarin";
		int count 		= 1;
		
		switch( ach ) {
		
		case Achivement.ach_agak:
			itemID = "redMandarin";
			break;
			
		case Achivement.ach_boxAndGlass:
			itemID = "redMandarin";
			count = 2;
			break;
			
		case Achivement.ach_karfutas:
			itemID = "redMandarin";
			break;
			
		case Achivement.ach_spiderEggs:
			count = 2;
			break;
		
		}
		
		// Every branch sets a non-empty id, so the lookup always runs.
		if ( itemID != string.Empty ) {
			Item it = TheGame.instance.GetItem( itemID );
			it.count = count;
			return it;
		}
		return null;
		
	}

	public static void ActivateAchivement( Achivement name ) {

		Debug.Log( "GooglePlay Archivement aktiválás" );

		if ( GetAchId( name ) != null ) {
			GooglePlay.instance.ActivateAchievement( GetAchId( name ) );
		}

	}

	public static bool isAchivementActivated( Achivement name ) {
		// Values without an id pass null to the check.
		return GooglePlay.instance.isAchActivated( GetAchId( name ) );
	}

	/// <summary>
	/// Only writes to the log; no achievement state changes.
	/// </summary>
	public static void ClearAchivement( Achivement name ) {

		Debug.Log( "GooglePlay ClearArch" );

	}

}
