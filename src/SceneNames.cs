/*
 * Keeps a static list of scene names. Generate scans persistentDataPath/Scenes/ and every folder
 * under it for .unity files and saves the names without extension. Save writes the list with
 * BinaryFormatter, passed through Security.Encrypt, to sceneNames.dat in streamingAssetsPath; Load
 * reverses this with Security.Decrypt. Load leaves the list as it is when the file is missing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[System.Serializable]
public class SceneNames {
	public static List<string> sceneNames = new List<string>();	
	public static void Save() {
		BinaryFormatter bf = new BinaryFormatter();
		
		MemoryStream mem = new MemoryStream();
		
		bf.Serialize(mem, sceneNames);
		byte[] bytes = mem.ToArray();
		byte[] encryptedBytes = Security.Encrypt(bytes);
		
		string f = UnityEngine.Application.streamingAssetsPath;
		f += "/sceneNames.dat";
		FileStream file = File.Create ( f );
		file.Write(encryptedBytes,0,encryptedBytes.Length);
		file.Close ();
	}

	public static void Load() {
		string f = UnityEngine.Application.streamingAssetsPath;
		f += "/sceneNames.dat";
		if(File.Exists(f)) {
			byte[] bytes = File.ReadAllBytes(f);
			bytes = Security.Decrypt(bytes);
			MemoryStream memStream = new MemoryStream();
		    memStream.Write(bytes, 0, bytes.Length);
		    memStream.Position = 0;
			BinaryFormatter bf = new BinaryFormatter(); 
			// The binder lets only List<string> through; any other type named in the file raises a
			// SerializationException.
			bf.Binder = new SceneNamesBinder();
			sceneNames = bf.Deserialize(memStream) as List<string>;
		}
	}
	
	public static void Generate() {
		string puth = UnityEngine.Application.persistentDataPath;
		puth += "/Scenes/";
		
		UnityEngine.Debug.Log(puth);
		
		sceneNames = DirectoryScenes(puth);
		Save();
		
		UnityEngine.Debug.Log("Scene Names Updated");
	}
	
	/// <summary>
	/// Depth first: a folder's own scenes come before its subfolders'. Names keep no folder part,
	/// so Level1.unity in two folders gives Level1 twice.
	/// </summary>
	public static List<string> DirectoryScenes(string dirPath) {

		DirectoryInfo dir = new DirectoryInfo(dirPath);
		FileInfo[] info = dir.GetFiles("*.unity");
		List<string> lvls = new List<string>();
		foreach (FileInfo f in info) {
			string savedName = f.Name;
			savedName = savedName.Replace(".unity",string.Empty);
			lvls.Add(savedName);
			UnityEngine.Debug.Log("LVL:<color=green>" + savedName + "</color>");
		}
		DirectoryInfo[] dinfo = dir.GetDirectories();
		for (int i=0; i < dinfo.Length; i++) {
			List<string> newList = new List<string>();
			newList = DirectoryScenes(dinfo[i].FullName);
			foreach (string s in newList) {
				lvls.Add(s);
			}
		}
		return lvls;
	}

	sealed class SceneNamesBinder : SerializationBinder {
		public override System.Type BindToType(string assemblyName, string typeName) {
			System.Type t = System.Type.GetType(typeName + ", " + assemblyName);
			if (t == typeof(List<string>)) {
				return t;
			}
			throw new SerializationException("Unexpected type in sceneNames.dat: " + typeName);
		}
	}
}
