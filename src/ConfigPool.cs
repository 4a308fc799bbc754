/*
 * Lazily created singleton that holds every config listed in FormulaData.Instance.ConfigNames in
 * one JsonData keyed by file name, each loaded through ConfigLoader. Construction calls Reflesh,
 * which rebuilds the pool from scratch, so calling it again reloads every file. The two
 * GetConfigValue methods check that the file and row exist, logging an error and returning null if
 * not, while GetConfigByName and the count methods index the pool directly.
 */
using UnityEngine;
using DYUnityLib;

public class ConfigPool{

	private static ConfigPool instance = null;

	private LitJson.JsonData pool ;

	public static ConfigPool Instance {
		get {
			if (instance == null) {
				instance = new ConfigPool ();
			}
			return instance;
		}
	}

	public ConfigPool(){
		Reflesh ();
	}

	public void Reflesh(){
		// A fresh object drops every previously loaded file before the reload.
		pool = new LitJson.JsonData ();
		for (int i = 0; i < FormulaData.Instance.ConfigNames.Length; i++) {
			string filename = FormulaData.Instance.ConfigNames[i];
			ChargeConfig(filename);
		}
	}


	public LitJson.JsonData GetConfigByName(string filename){
		return pool [filename];
	}

	public int GetMusicCount(){
		return pool ["stage"].Count;
	}

	public int GetCount(string name){
		return pool [name].Count;
	}

	/// <summary>
	/// Treats row ids as the strings "0" to Count-1 and counts rows whose key equals section; rows
	/// with key values 1, 2, 1 and section 1 give 2.
	/// </summary>
	public int GetSongCount(string name,string key , int section){
		int count = 0;

		for (int i=0; i<pool[name].Count; i++) {
			int node_sec = (int)(GetConfigValue(name,i.ToString (),key ));
			if(node_sec == section){
				count++;
			}
		}
		return count;
	}

	public LitJson.JsonData GetConfigValue(string filename,string id,string key){
		if (!pool.Keys.Contains (filename)) {
			Debug.LogError("No such config called "+filename);
			return null;
		}
		LitJson.JsonData stageConfig = pool [filename];
		if(stageConfig == null){
			return null;
		}
		if (!stageConfig.Keys.Contains (id)) {
			Debug.LogError("File "+filename+" has no index "+id);
			return null;
		}
		LitJson.JsonData data = stageConfig [id];
		if (data == null) {
			return null;
		}
		// Only the file and the row are checked; the key is indexed without a presence check.
		return data[key];
	}

	public LitJson.JsonData GetConfigValueById(string filename,string id){
		if (!pool.Keys.Contains (filename)) {
			Debug.LogError("No such config called "+filename);
			return null;
		}
		LitJson.JsonData stageConfig = pool [filename];
		if(stageConfig == null){
			return null;
		}
		if (!stageConfig.Keys.Contains (id)) {
			Debug.LogError("File "+filename+" has no index "+id);
			return null;
		}
		LitJson.JsonData data = stageConfig [id];
		if (data == null) {
			return null;
		}
		return data;
	}

	private void ChargeConfig(string filename){

		LitJson.JsonData config = ConfigLoader.Instance.LoadAsJsonData(filename);
		// A file the loader returns null for is logged and left out of the pool.
		if (config == null) {
			Debug.Log("Charge : No such config called "+filename );
			return;
		}
		
		pool [filename] = config;
	}
	
}
