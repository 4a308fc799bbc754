/*
 * Spawns floating text: each InstanceText call clones the textGo prefab under this object at unit
 * scale and hands the string to its LabelText; _instance is set in Awake.
 */
using UnityEngine;

public class PopupText : MonoBehaviour {
	public static PopupText _instance {
        get;
        private set;
    }

    public GameObject textGo;

    #region Unity function

    void Awake () {
        _instance = this;
	}


    #endregion

    #region API
    public void InstanceText(string _str){
    	GameObject go =Instantiate(textGo, Vector3.zero, Quaternion.identity);
		go.transform.parent = this.transform;
		go.transform.localScale = Vector3.one;
        go.GetComponent<LabelText>().TextInit(_str);
    }
    #endregion
}
