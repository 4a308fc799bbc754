/*
 * Registers this object as the teaching stage's beat object, then moves it to the inspector-set x
 * and y, keeping z.
 */
using UnityEngine;
using GameLogic;
using FormulaBase;

public class TeachBeatController : MonoBehaviour {

    public float x = 4.3f;
    public float y = 1.4f;
	// Use this for initialization
	void Start () {
        StageTeachComponent.Instance.RegBeatObj(this.gameObject);
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
}
