/*
 * Serializable item reference that holds a name and a count; ToItem looks the name up through the
 * scene's TheGame object and puts the count onto the result.
 */
using UnityEngine;

[System.Serializable]
public class ShortItem {

    public string	name;
	public int		howMuch;

	public ShortItem( string id, int count ) {
        name 	= id;
        howMuch = count;
	}

	public ShortItem() {
        name 	= null;
        howMuch = 0;
	}

	public ShortItem( string id ) {
        name 	= id;
        howMuch = 1;
	}

	public Item ToItem() {

		// Stays null when TheGame is absent or has no item of that name.
		Item temp=null;

		GameObject go = GameObject.Find( "TheGame" );
		if ( go == null ) {
			Debug.Log( "There Is No TheGame in the scene!!!!" );
		} else {
			TheGame tg = go.GetComponent( "TheGame" ) as TheGame;
			temp = tg.GetItem( name );

			if ( temp != null ) {
				temp.count = howMuch;
			}

		}

		return temp;

	}

}
