/*
 * Forwards messages to panelMessageBehaviours, which must be assigned before show is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopMessageManager
{

	public static PanelMessageBehaviours panelMessageBehaviours;

	public static void show(string msg)
	{
		panelMessageBehaviours.createItem(msg);
	}

}
