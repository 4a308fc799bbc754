/*
 * Pays diamond rewards from a fund as the total role score bonus crosses fixed thresholds. Start
 * fills the sorted threshold table and records the current bonus as the baseline. After each role
 * change CharUpdateManager calls ScoreAdditionReach. If item 304002 is held, it totals the rewards
 * between the baseline and the new bonus and offers them in a popup. The popup's confirm grants
 * the diamonds and moves the baseline up.
 */
using UnityEngine;
using BrareLix;
using System.Collections.Generic;

public class GiftActivity : MonoBehaviour {

    private static GiftActivity _instance;

    /// <summary>
    /// _instance is assigned in Start, so this returns null until then.
    /// </summary>
    public static GiftActivity Instance
    {
        get {
            if (_instance != null)
            {
                
            }
            return _instance;
        }
    }

    private SortedDictionary<float, int> growFund_Diamond;

    private float _lastScoreAddition;

    void Start()
    {
        _instance = this;
        growFund_Diamond = new SortedDictionary<float, int>();
        growFund_Diamond.Add(0.33f, 120);
        growFund_Diamond.Add(0.46f, 240);
        growFund_Diamond.Add(0.63f, 480);
        growFund_Diamond.Add(0.88f, 960);
        SetCurScoreAdditionReach();

    }
    
    private void SetCurScoreAdditionReach()
    {
        _lastScoreAddition = CharUpdateManager.Instance.GetTotalScoreAddtion();
    }

    private int _diaCountToGive = 0;

    private bool IsScoreAddReach()
    {
      
        // Sums rewards for thresholds from the baseline up to the current bonus, in ascending
        // order; a threshold equal to the baseline still counts. With baseline 0.40 and bonus
        // 0.65, 0.33 is skipped, 0.46 and 0.63 add 240 + 480 = 720, and 0.88 ends the loop.
        _diaCountToGive = 0;
        float _addition = CharUpdateManager.Instance.GetTotalScoreAddtion();
        foreach (var item in growFund_Diamond)
        {
            if (_lastScoreAddition > item.Key)
            {
                continue;
            }
            if (_addition < item.Key)
            {
                break;
            }
            _diaCountToGive += item.Value;
        }
        return _diaCountToGive >0 ? true : false;
    }

    public void ScoreAdditionReach()
    {
        if (!isBuyed())
        {
            return;
        }
        if (!IsScoreAddReach())
        {
            return;
        }
        // Diamonds are granted from the popup's confirm callback (its only button), using
        // _diaCountToGive as computed just before.
        PopupManager.Instance.PopupWithId(5,callBackConfirm:GiveFund,_additionItemId:InventoryTransfer.DiaId,_additionItemCount:_diaCountToGive);
    }

    private void GiveFund()
    {
        InventoryTransfer.Instance.AddIdWithCount(InventoryTransfer.DiaId, _diaCountToGive);
        // The baseline is updated in the transfer callback, after the grant has been executed.
        InventoryTransfer.Instance.AddCallback(SetCurScoreAdditionReach);
        InventoryTransfer.Instance.Execute();
    }

    private bool isBuyed()
    {
        int _count = InventoryTransfer.GetCountWithId(304002);
        return _count > 0;
    }

    /// <summary>
    /// Total of every threshold the refreshed bonus has reached, regardless of what was already
    /// paid.
    /// </summary>
    public int GetCurFund()
    {
        int _fund = 0;
        float _sco = CharUpdateManager.Instance.GetTotalScoreAddtion(true);
        foreach (var item in growFund_Diamond)
        {
            if (_sco < item.Key)
            {
                break;
            }
            _fund += item.Value;
        }
        return _fund;
    }
}
