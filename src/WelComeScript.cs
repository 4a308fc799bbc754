/*
 * Title screen handler: the title button enters the stage with argument 0 through
 * StageBattleComponent.
 */
using UnityEngine;
using FormulaBase;

public class WelComeScript : MonoBehaviour {

    AsyncOperation asyncTask;

	// Use this for initialization
	void Start () {
	
	}

    //按下title按钮
    public void OnClickTitleButton() {
        StageBattleComponent.Instance.Enter(0);
    }
}
