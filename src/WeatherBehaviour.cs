/*
 * Reads the current stage's weather number from the "stage" config in Awake; in Start it spawns
 * the matching effect prefab as a child, unless the number is 0.
 */
using UnityEngine;

public class WeatherBehaviour : MonoBehaviour
{
	//天气数值：1, -1
	private int weather;
	// Use this for initialization
	void Awake ()
	{
		//关卡ID
		int stageId = FormulaBase.StageBattleComponent.Instance.GetCurrentStageId ();
		//天气
		weather = int.Parse (ConfigPool.Instance.GetConfigValue ("stage",stageId.ToString () , "weather").ToString ());
	}
        
	void Start ()
	{
		if (weather == 0) {
			return;
		}
        
		//根据天气类型显示不同的特效
		switch (weather) {
		case 1:
			
			break;
		case 2:
			break;
		}
		// Weather 1 loads Prefabs/Effect/weather/effect_weather_1; if the prefab is missing,
		// nothing is spawned.
		string path = "Prefabs/Effect/weather/effect_weather_" + weather;
		GameObject prefab = (GameObject)Resources.Load (path);
		if (prefab != null) {
			GameObject effect = Instantiate (prefab);
			effect.transform.SetParent (transform);
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
		}
	}
        
	// Update is called once per frame
	void Update ()
	{
        
	}
}
