/*
 * Keeps planet records keyed by id in a lazily created single instance. InitPlanetManage fills the
 * ids, and GetPlanetData returns null for an id that was never filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetManage {

	static public PlanetManage m_Instan = null;
	private Dictionary<ushort, PlanetData> m_dicPlanetManage = new Dictionary<ushort, PlanetData>();

	static public PlanetManage Inst {
		get {
			if( null == m_Instan ) {
				m_Instan = new PlanetManage();
			}
			return m_Instan; 
		}
	}

	public PlanetData GetPlanetData(ushort _id)
	{
		if (m_dicPlanetManage.ContainsKey(_id)) 
		{
			return m_dicPlanetManage[_id];
		}
		return null;
	}
	public int GetplanetNumber(){
		return m_dicPlanetManage.Count;
	}

	public void InitPlanetManage(int _nb)
	{
		int i;
		for(i = 1; i <= _nb;i ++)
		{	PlanetData data = new PlanetData();
			data.m_id = (ushort)i;
			// Layer counts down as id rises: id 1 gets 4, id 4 gets 0.
			data.m_Layer = (ushort)(5 -i);
			data.m_scaling = 1.2f;
			// Indexer assignment overwrites, so calling InitPlanetManage again replaces existing
			// ids instead of throwing.
			m_dicPlanetManage[(ushort)i] = data;
		}
	}
}

public class PlanetData{
	public ushort m_id;
	public ushort m_Layer;
	public string m_planetSpriteName;
	public float m_scaling;
}
