/*
 * MonoBehaviour whose Start, Update, ShowEquip, Open1 and Open2 methods all have empty bodies.
 */
using UnityEngine;

public class BagPanel : MonoBehaviour {

	void Start () {
	}

    public void ShowEquip()
    {
   
    }

    public void Open1()
    {
        
    }

    public void Open2()
    {
      
    }

	void Update () {
	}
}
