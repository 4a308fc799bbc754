/*
 * Registers this object as the teaching stage's jump object, then moves it to the inspector-set x
 * and y, keeping z.
 */
using UnityEngine;
using GameLogic;
using FormulaBase;

public class TeachJumpController : MonoBehaviour {

    public float x = 0.7f;
    public float y = 1.4f;
    // Use this for initialization
    void Start () 
    {
        StageTeachComponent.Instance.RegJumpObj(this.gameObject);
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
}
