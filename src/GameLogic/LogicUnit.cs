/*
 * Defines small action objects that each carry a node index and a target GameObject and apply one
 * effect to that object when Do is called. Callers set idx through SetIdx and the object through
 * SetGameObject first. The subclasses then read components off that object to reset action state,
 * hide it, change its draw order, play a run or boss hit animation, or return it to the object
 * pool. Do receives an animation state, track index and loop count, but no class here reads them.
 */
using UnityEngine;
using System.Collections;
using Spine;

namespace GameLogic
{
    /// <summary>
    /// Base action whose Do does nothing, so it works as the no-op default; subclasses that use
    /// gameObject need SetGameObject called first.
    /// </summary>
    public class DoNothing
    {
        public int idx = 0;
        public GameObject gameObject;

        public void SetIdx(int idx)
        {
            this.idx = idx;
        }

        public void SetGameObject(GameObject obj)
        {
            this.gameObject = obj;
        }

        public virtual void Do(AnimationState state, int trackIndex, int loopCount)
        {
        }
    }

    public class UnLockActionProtect : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            SpineActionController actionController = gameObject.GetComponent<SpineActionController>();
            if (actionController != null)
            {
                // Runs only when the object has a SpineActionController: the protect level goes
                // back to 0 and the current action name is cleared.
                actionController.SetProtectLevel(0);
                actionController.SetCurrentActionName(null);
            }
        }
    }

    public class UnActiveObject : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            gameObject.SetActive(false);
        }
    }

    public class OnNormalAttack : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            GirlActionController girlActionController = gameObject.GetComponent<GirlActionController>();
            if (girlActionController == null)
            {
                return;
            }

            MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
            if (mr == null)
            {
                return;
            }

            // Draw order follows the action index, so index 2 gives sortingOrder 3.
            int sortingOrder = girlActionController.GetActionIndex() + 1;
            mr.sortingOrder = sortingOrder;
        }
    }

    public class UnBindFromNode : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
        }
    }

    public class AttackToNormalRun : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            SpineActionController.Play("run3", gameObject);
        }
    }

    public class DestorySelf : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            SpineMountController mountController = gameObject.GetComponent<SpineMountController>();

            if (mountController != null)
            {
                mountController.DestoryDynamicObjects();
            }            

            // These two components are used below without a null check, so both must be present;
            // the mount controller is optional.
            SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
            NodeInitController nodeInitController = gameObject.GetComponent<NodeInitController>();
            // The skeleton is reset and idx set to -1 before the object is deactivated and handed
            // back to the pool.
            skeletonAnimation.Reset();
            nodeInitController.idx = -1;
            gameObject.SetActive(false);
            GameObjectPool.Instance.RealseTheObject(gameObject);
        }
    }

    public class NormalNodeOnAttacked : DoNothing
    {
        const int ANI_LEN = 2;

        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            ArrayList gTeachData = FormulaBase.StageBattleComponent.Instance.GetMusicData();
            // idx must be a valid index into the stage's music data, or the ArrayList lookup
            // throws.
            MusicData md = (MusicData)gTeachData[idx];

            string hitAni = md.nodeData.bossHitAnimation;
            // Names that are null or shorter than ANI_LEN fall back to "hurt": "a" becomes "hurt",
            // while "hit1" is played as is.
            if (hitAni == null || hitAni.Length < ANI_LEN)
            {
                hitAni = "hurt";
            }
            Boss.Instance.Play(hitAni);
        }
    }

    public class FrontRenderObject : DoNothing
    {
        public override void Do(AnimationState state, int trackIndex, int loopCount)
        {
            MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
            if (mr == null)
            {
                return;
            }

            // A fixed large order draws this renderer above orders set from an action index plus
            // one, unless that index is just as large.
            mr.sortingOrder = 999999;
        }
    }
}
