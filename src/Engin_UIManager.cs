/*
 * Keeps the first instance that wakes as the singleton, and opens popups from a prefab list
 * indexed by UITYPE value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 管理
/// </summary>
public class Engin_UIManager : MonoBehaviour
{


	[SerializeField]
	private List<UnityEngine.Object> Prefable_UI;

	private static Engin_UIManager _instance;

	public static Engin_UIManager getInstance()
	{
		return _instance;
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}



	public static void show(UITYPE uitype,float maskAlpha = 1)
	{
		if (_instance != null)
		{
			// The list order must match the enum's numeric values; calls made before any Awake do
			// nothing.
			UnityEngine.Object uiPrefable = _instance.Prefable_UI[(int)uitype];

			PopUpManager.showPopUp(uitype, uiPrefable,maskAlpha);

		}
	}

}
