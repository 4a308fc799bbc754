/*
 * Loads the "nodedata" config once into a single shared reader. Each key from "0" up to the entry
 * count becomes a NodeConfigData whose id is its index. Its three hit ranges are copied into an
 * array and summed. Press actions (actType 2) are stored as taps with isPressing set.
 */
using UnityEngine;
using DYConfigLib;

namespace GameLogic
{
    /// <summary>
    /// 地图节点的配置文件读入类
    /// </summary>
    public class NodeConfigReader : BaseConfigReader
    {
        const string CONFIG_NAME = "nodedata";

        const uint lenHitRange = 3;


        private NodeConfigReader()
        {

        }

        public static NodeConfigReader Instance = new NodeConfigReader();

        public override void Init()
        {
            if (GetDataCount() > 0)
            {
                return;
            }

            LitJson.JsonData _mJsonData = ConfigPool.Instance.GetConfigByName(CONFIG_NAME);

            // The bound is inclusive and one entry is added for every i, key present or not. For
            // keys "1", "2" and "3" (Count 3), i runs 0 to 3, and key "0" gets an empty
            // placeholder.
            for (int i = 0; i <= _mJsonData.Count; i++)
            { 
                string _idx = i.ToString();

                NodeConfigData _mData;
                _mData = new NodeConfigData();
                if (!_mJsonData.Keys.Contains(_idx))
                {
                    Add(_mData);
                    continue;
                }
                _mData = (NodeConfigData)ConfigToObject(_mJsonData[_idx], _mData);
                _mData.id = (uint)i;

                _mData.hitRange = new decimal[lenHitRange];
                _mData.hitRange[0] = _mData.hitRange1;
                _mData.hitRange[1] = _mData.hitRange2;
                _mData.hitRange[2] = _mData.hitRange3;
                // For ranges 0.1, 0.2 and 0.3 the total is 0.6. Decimal keeps this sum exact.
                _mData.hitRangeAll = _mData.hitRange1 + _mData.hitRange2 + _mData.hitRange3;

                // 按压动作的情况，替换成点击动作并且标记map的mark
                if (_mData.actType == 2)
                {
                    _mData.actType = 1;
                    _mData.isPressing = true;
                }


                Add(_mData);
            }

        }



    }
}
