using System;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// The player's settings, kept in persistentDataPath/options.xml. The file is written by hand with
/// System.Xml, because InputKey has no parameterless constructor and XmlSerializer refuses it.
/// </summary>
[System.Serializable]
public class Options {

	public static Options instance;

	public string languange = "Magyar";
	// 0 to 10; DefaultLvlSetuper multiplies it by 0.1 for the listener volume.
	public int musicVolume = 10;
	public bool ambientMusic = true;
	// A new Options holds the bindings HInput has now, so saving it keeps them.
	public InputKey[] inputKeys = HInput.GetKeys();

	private static string FilePath() {
		return Application.persistentDataPath + "/options.xml";
	}

	/// <summary>
	/// Reads the file into instance and hands its keys to HInput. Without a file, or with one that
	/// can't be read, instance stays as it is. Elements missing from the file keep their defaults.
	/// </summary>
	public static void Load() {
		string path = FilePath();
		if( !File.Exists( path ) ){
			return;
		}

		Options loaded = new Options();
		try {
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load( path );
			XmlNode root = xmlDoc.SelectSingleNode( "Options" );
			if( root == null ){
				Debug.Log( "Options file has no Options element: " + path );
				return;
			}

			XmlNode nd = root.SelectSingleNode( "languange" );
			if( nd != null ) loaded.languange = nd.InnerText;
			nd = root.SelectSingleNode( "musicVolume" );
			if( nd != null ) loaded.musicVolume = XmlConvert.ToInt32( nd.InnerText );
			nd = root.SelectSingleNode( "ambientMusic" );
			if( nd != null ) loaded.ambientMusic = XmlConvert.ToBoolean( nd.InnerText );

			XmlNodeList keyNodes = root.SelectNodes( "inputKeys/InputKey" );
			if( keyNodes.Count > 0 ){
				loaded.inputKeys = new InputKey[keyNodes.Count];
				for( int i = 0; i < keyNodes.Count; i++ ){
					loaded.inputKeys[i] = new InputKey( keyNodes[i].Attributes["name"].Value,
						(KeyCode)Enum.Parse( typeof( KeyCode ), keyNodes[i].InnerText ) );
				}
			}
		}
		catch( Exception e ){
			Debug.Log( "Options could not be loaded from " + path + ": " + e.Message );
			return;
		}

		instance = loaded;
		HInput.SetKeys( instance.inputKeys );
	}

	public void Save() {
		XmlDocument xmlDoc = new XmlDocument();
		XmlElement root = xmlDoc.CreateElement( "Options" );
		xmlDoc.AppendChild( root );

		AddElement( xmlDoc, root, "languange", languange );
		AddElement( xmlDoc, root, "musicVolume", XmlConvert.ToString( musicVolume ) );
		AddElement( xmlDoc, root, "ambientMusic", XmlConvert.ToString( ambientMusic ) );

		XmlElement keysElement = xmlDoc.CreateElement( "inputKeys" );
		root.AppendChild( keysElement );
		if( inputKeys != null ){
			foreach( InputKey key in inputKeys ){
				XmlElement keyElement = AddElement( xmlDoc, keysElement, "InputKey", key.keyCode.ToString() );
				keyElement.SetAttribute( "name", key.name );
			}
		}

		Directory.CreateDirectory( Application.persistentDataPath );
		xmlDoc.Save( FilePath() );
	}

	private static XmlElement AddElement( XmlDocument xmlDoc, XmlElement parent, string name, string text ) {
		XmlElement element = xmlDoc.CreateElement( name );
		element.InnerText = text;
		parent.AppendChild( element );
		return element;
	}
}
