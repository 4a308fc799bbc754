/*
 * Singleton reader that groups stagejudge rows into a two-level Hashtable, mapping stage to a
 * table of level to JudgeData. Init runs only while that table is empty, and a later row with the
 * same stage and level replaces the earlier one. Lookups return the inner table or a single entry,
 * or null when a key is missing.
 */
using UnityEngine;
using DYConfigLib;
using System.Collections;

namespace GameLogic{
	public class StageJudgeConfigReader  :BaseConfigReader{
		
		public static StageJudgeConfigReader Instance = new StageJudgeConfigReader();

		private const string CONFIG_NAME = "stagejudge";

		private Hashtable dataJudge = new Hashtable();


		private StageJudgeConfigReader(){

		}
		
		public override void Init(){
			
			if(dataJudge.Count>0){
				return;
			}
			LitJson.JsonData config = GetJsonConfig(CONFIG_NAME);
	
			for(int i=0;i<config.Count;i++){
				JudgeData _data = new JudgeData();
				_data = (JudgeData)(base.ConfigToObject(config [i],_data));
				Hashtable _dic = null;
				if (dataJudge.ContainsKey (_data.stage)) {
					_dic = (Hashtable)dataJudge [_data.stage];
				} else {
					_dic = new Hashtable ();
				}
				_dic [_data.level] = _data;
				dataJudge [_data.stage] = _dic;
			}
			
		}
		
		public Hashtable GetStageJudgeConfig(uint stage){
			// Hashtable keys match by the boxed value's Equals, so this uint lookup finds only
			// stages that were stored as uint.
			if (!dataJudge.ContainsKey (stage)) {
				return null;
			} else {
				return (Hashtable)dataJudge [stage];
			}
		}

		public object GetStageJudgeConfig(uint stage,ref string level){
			if (!dataJudge.ContainsKey (stage)) {
				return null;
			} else {
				Hashtable stage_t = (Hashtable)dataJudge [stage];
				if(!stage_t.ContainsKey(level)){
					return null;
				}
				else{
					return stage_t[level] ;
				}
			}
		}
	}
}
