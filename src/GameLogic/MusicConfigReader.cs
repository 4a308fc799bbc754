/*
 * Builds a song's note list from a JSON config. Each row becomes a MusicConfigData, and rows with
 * Timming below 2 are dropped. Every remaining row is wrapped in a MusicData carrying the
 * NodeConfigData that CubeType selects. PressPlayPhase then gives runs of pressing nodes their
 * start, middle and end animations. Init skips all of this while data is held, so GetData(ref key)
 * clears first in order to load another file.
 */
using UnityEngine;
using DYConfigLib;
using System.Collections;

namespace GameLogic{
	public class MusicConfigReader : BaseConfigReader{

		private const int tickLimit = 2;//判定节奏线的第一小节
		private const string PERFAB_PRESS_MID      = "Level1/EnemyPressMiddle";
		private const string PERFAB_PRESS_END      = "Level1/EnemyPressEnd";
		
		public static MusicConfigReader Instance = new MusicConfigReader();

		private MusicConfigReader(){

		}

		public override void Init(ref string filename){

			//音乐配置
			if(GetDataCount()>0){
				return;
			}
			Debug.Log("读取歌曲节点信息配置文件>> "+filename);
			NodeConfigReader.Instance.Init();
			ArrayList nodeList = NodeConfigReader.Instance.GetData();

			LitJson.JsonData config = GetJsonConfig(filename);

			for(int i=0;i<config.Count;i++){
				MusicConfigData _temp = new MusicConfigData();
				_temp = (MusicConfigData)(ConfigToObject(config [i],_temp));

				//节拍，小于tickLimit的跳过
				if (_temp.Timming < tickLimit)continue;

				MusicData _data = new MusicData();
				// Beat counts from 1 and objId from 0, so Beat 1 gives objId 0.
				_data.objId = _temp.Beat - 1;
				_data.isHide = _temp.ishide;
				_data.tick = _temp.Timming;

				_data.configData = _temp;

				_data.SetAttackrangeRate( -1 );

				int nodetype = _data.configData.CubeType;
				// A negative CubeType falls back to node entry 0; any other value indexes the node
				// list directly and must be below its count.
				if(nodetype<0){
					_data.nodeData = (NodeConfigData)(nodeList[0]);
				}else{
					_data.nodeData = (NodeConfigData)(nodeList[nodetype]);
				}

				Add(_data);
			}

			SetData( PressPlayPhase(GetData()) );
			
		}


		public override ArrayList  GetData(ref string key){
			ClearData ();
			Init (ref key);
			return GetData ();
		}


		public override object GetData(int idx){
			if (idx < 0) {
				return null;
			}
			ArrayList datas = GetData ();
			if (datas == null || idx >= datas.Count) {
				return null;
			}
			return datas [idx];
		}


		/// <summary>
		/// For nodes N, P, P, P, N, the first P gets its node's animation and the next two get the
		/// middle prefab. Reaching the last N then switches the previous entry to the end prefab. A
		/// run that lasts to the end of the list gets no end prefab.
		/// </summary>
		private ArrayList PressPlayPhase(ArrayList data){
			bool begin = false;
			for (int i = 0; i < data.Count; i++) {
				MusicData _data = (MusicData)data[i];
				if (!_data.nodeData.isPressing){
					if(begin){
						begin = false;
						MusicData _end = (MusicData)data[i-1];
						_end.maskAnimation = PERFAB_PRESS_END;
						data[i-1]  = _end;
					}
				}else
				{
					if (!begin){
						begin = true;
						_data.maskAnimation = _data.nodeData.animation;
					}
					else{
						_data.maskAnimation = PERFAB_PRESS_MID;
					}
					// Writes the changed entry back into the list, which is what keeps the change
					// if MusicData is a value type.
					data[i] = _data;
					
				}	
			}
			return data;
		}
		
	}
}
