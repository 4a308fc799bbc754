using GameLogic;
using UnityEngine;

/// <summary>
/// A note's controller: what the note does when it starts, when the girl hits it and when it passes
/// unhit. Subclasses change these for their note kind.
/// </summary>
public abstract class BaseEnemyObjectController : BaseSpineObjectController
{
    public override void SetIdx(int idx)
    {
        this.idx = idx;
    }

    public override void Init()
    {
    }

    public override void OnControllerStart()
    {
        SpineActionController.Play("comein", gameObject);
    }

    /// <summary>
    /// The note passed unhit: a plain miss, shown on the girl as a normal note's miss is (the label
    /// counts it a second time, as the result panel's halved count expects). True when it counted.
    /// </summary>
    public override bool OnControllerMiss(int idx)
    {
        bool ret = GameGlobal.gGameMissPlay.MissResult(idx);
        if (ret)
        {
            CharBehaviour.GirlInstance.ShowLabel(GameTouchPlay.RESULT_MISS);
        }
        return ret;
    }

    /// <summary>
    /// The girl hit the note: it plays its hit and goes.
    /// </summary>
    public override void OnControllerAttacked(int result, bool isDeaded)
    {
        SpineActionController.Play("hurt", gameObject);
        OnAttackDestory();
    }

    public virtual void OnAttackDestory()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// True when nothing is mounted on the note, so it can go with its hit or miss.
    /// </summary>
    public bool IsEmptyNode()
    {
        SpineMountController mount = GetComponent<SpineMountController>();
        if (mount == null)
        {
            return true;
        }
        foreach (GameObject go in mount.GetMountObjects())
        {
            if (go != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The girl's attack on this note succeeded with this result: she plays her attack.
    /// </summary>
    public void GirlAttackedSuccessful(uint result, bool isDeaded)
    {
        GirlManager.Instance.AttacksWithoutExchange(0, result >= GameTouchPlay.RESULT_PERFECT ? "attack_perfect" : "attack");
    }
}
