/*
 * Settable id, owner name, type and count for one box, with no logic.
 */
using UnityEngine;

public class BoxInfo{
	
	public BoxInfo ()
	{	}

	public int id { get; set; }

	public string userName { get; set; }

	public int type { get; set; } 

	public int count { get; set; } 
}
