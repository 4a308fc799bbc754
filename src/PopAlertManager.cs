/*
 * Static entry point that passes an alert's title and message to PanelAlertBehaviours.show.
 */
using UnityEngine;

public class PopAlertManager
{
	public static void show(string title ,string msg)
	{
		PanelAlertBehaviours.show (title,msg);
	}
}
