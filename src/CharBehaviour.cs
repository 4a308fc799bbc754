/*
 * Shows the hit-judgement label animation on a character and updates the battle tallies kept in
 * GameKernel. Start looks up the child named Labels and its Animator; when either is missing,
 * every label method returns early and no tallies change. ShowLabel first lets a timing buff raise
 * a non-miss result. Then, for each result, it adds counts and gold, updates the perfect-combo
 * streak, and sets one animator bool after resetting the animator.
 */
using UnityEngine;
using GameLogic;

public class CharBehaviour : MonoBehaviour {
    private static CharBehaviour instance = null;
    private GameObject labels;
    Transform currentTransForm;
    Animator labelAnimator;

    public static CharBehaviour GirlInstance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Each constructed instance overwrites the static, so GirlInstance is the last CharBehaviour
    /// created.
    /// </summary>
    public CharBehaviour() {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        currentTransForm = this.transform;
        //找到Labels对象
        Transform labelsTransform = currentTransForm.Find("Labels");
        if (labelsTransform == null) return;
        labels = labelsTransform.gameObject;
        if (labels == null) return;
        labelAnimator = labels.transform.GetComponent<Animator>();
    }

    /// <summary>
    /// 停止（清除）所有标签的显示
    /// </summary>
    public void UnShowAllLabel() {
        if (labelAnimator == null) return;
        // Rebind returns the animator to its default state and parameters, clearing any show bool
        // set earlier, before the Stop state is played.
        labelAnimator.Rebind();
        labelAnimator.Play("Stop");
    }

    private void UnShowMissLabel() {
        if (labelAnimator == null) return;
        labelAnimator.Rebind();
        labelAnimator.Play("Stop");
    }

    /// <summary>
    /// 显示标签
    /// </summary>
    /// <param name="flag">1：miss 2：cool 3：nice 4：perfect</param>
    public void ShowLabel(uint flag) {
        if (labelAnimator == null) return;
        // Misses are never upgraded; other results pass through the buff handler only when one is
        // registered.
        if (flag != GameTouchPlay.RESULT_MISS && TimingBuffDelegateManager.Instance.AttackUpgradeTimingBuffHandle != null) 
        {
            flag = TimingBuffDelegateManager.Instance.AttackUpgradeTimingBuff(flag);
        }

        switch (flag) {
            //miss
            case GameTouchPlay.RESULT_MISS:
                GameKernel.Instance.AddWholeMiss(1);
                GameKernel.IsLastComboPerfect = false;
                GameKernel.Instance.mTempMaxPerfectCombo = 0;
                UnShowMissLabel();
                labelAnimator.SetBool("isShowMiss", true);
                break;
            //cool
            case GameTouchPlay.RESULT_COOL:
                GameKernel.Instance.AddWholeBad(1);
                GameKernel.IsLastComboPerfect = false;
                GameKernel.Instance.mTempMaxPerfectCombo = 0;
                UnShowAllLabel();
                labelAnimator.SetBool("isShowCool", true);
                break;
            //nice
            case GameTouchPlay.RESULT_GREAT:
                GameKernel.Instance.AddWholeGreat(1);
                GameKernel.Instance.AddWholeGold(2);
                GameKernel.IsLastComboPerfect = false;
                GameKernel.Instance.mTempMaxPerfectCombo = 0;
                UnShowAllLabel();
                labelAnimator.SetBool("isShowGreat", true);
                break;
            //perfect
            case GameTouchPlay.RESULT_PERFECT:
                GameKernel.Instance.AddWholePerfect(1);
                GameKernel.Instance.AddWholeGold(5);
                // The streak counter grows on consecutive perfects and raises the stored maximum
                // by one each time it passes it: with a maximum of 3, four perfects in a row take
                // the counter 1, 2, 3, 4, and the fourth adds 1 to make the maximum 4.
                if (GameKernel.IsLastComboPerfect || GameKernel.Instance.mTempMaxPerfectCombo == 0 || GameKernel.Instance.GetMaxPerfectCombo() == 0) {
                    ++GameKernel.Instance.mTempMaxPerfectCombo;
                    if (GameKernel.Instance.mTempMaxPerfectCombo > GameKernel.Instance.GetMaxPerfectCombo()) {
                        GameKernel.Instance.AddMaxPerfectCombo(1);
                    }
                }
                GameKernel.IsLastComboPerfect = true;
                UnShowAllLabel();
                labelAnimator.SetBool("isShowYeah", true);
                break;

            // Flags outside the four results change neither the tallies nor the label.
            default:
                break;
        }
    }
}
