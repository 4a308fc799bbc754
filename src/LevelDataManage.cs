/*
 * Lazily created singleton holding LevelData by ushort id. InitLevelDataManage builds five sample
 * entries through AddLevelData, which overwrites any entry with the same id. GetLevelData logs
 * unknown ids and returns entry 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDataManage  {

    public static LevelDataManage m_Instance = null;

    public static LevelDataManage Instance
    {
        get
        {

            if (m_Instance == null)
            {
                m_Instance = new LevelDataManage();
            }
            return m_Instance;
        }

    }


    Dictionary<ushort, LevelData> m_dicLevelData = new Dictionary<ushort, LevelData>();


     public LevelData GetLevelData(ushort _id)
     {
         if (m_dicLevelData.ContainsKey(_id))
         {
             
             return m_dicLevelData[_id];
         }
         else
         {
             Debug.LogError("错误的关卡选择"+_id);
             // Falls back to id 0, which exists only after InitLevelDataManage has run.
             return m_dicLevelData[0];
         }
     }


	public void InitLevelDataManage()
	{
		int i = 0;
		for(i=0;i<5;i++)
		{
			LevelData l_Leveldata=new LevelData();
			l_Leveldata.m_id = (ushort)(i);
			l_Leveldata.m_levelName = i.ToString();
			// Gives (i/3+1)_(i%3)1, e.g. i=4 yields 2_11 and i=0 yields 1_01.
			l_Leveldata.m_levelNb = ((i/3)+1).ToString()+"_"+((i%3)).ToString()+"1";  
            l_Leveldata.m_LevelState = (LevelState)(i % 5);
			AddLevelData(l_Leveldata);
		}
	}

    public void AddLevelData(LevelData _levelData)
    {
        m_dicLevelData[_levelData.m_id] = _levelData;
    }
}
