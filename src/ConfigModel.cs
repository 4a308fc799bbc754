using UnityEngine;
/// <summary> bmob云配置
/// </summary>
public class ConfigModel : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
