/*
 * Singleton reader that fills its data once from the pooled stage config and returns entries by
 * zero-based index. Each row becomes a StageData whose id is preset to the row index before the
 * row is mapped onto it.
 */
using UnityEngine;
using DYConfigLib;

namespace GameLogic{
	public class StageConfigReader  :BaseConfigReader{
		
		public static StageConfigReader Instance = new StageConfigReader();

		private const string CONFIG_NAME = "stage";


		private StageConfigReader(){

		}
		
		public override void Init(){
			
			if(GetDataCount()>0){
				return;
			}
			LitJson.JsonData config = ConfigPool.Instance.GetConfigByName(CONFIG_NAME);
			
			for(int i=0;i<config.Count;i++){
				StageData _data = new StageData();
				_data.id = (uint)i;
				_data = (StageData)(base.ConfigToObject(config [i],_data));
				Add(_data);
			}
			
		}

		public override object GetData(int stage){
			if (GetDataCount () <= 0) {
				return null;
			}
			// An out-of-range index returns null instead of throwing.
			if (stage < 0 || stage >= GetDataCount ()) {
				return null;
			}
			return base.GetData () [stage];
		}
	}
}
