using UnityEngine;
using FormulaBase;

/// <summary>
/// Holds a role id set in the inspector. Its click and lifecycle handlers do nothing.
/// </summary>
public class Ac_RoleCell : MonoBehaviour {
    public int m_RoleId;
	// Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {

    }



	// Update is called once per frame
	void Update () {
	
	}
}
