using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the numbers of the result screens up on their labels: each number added runs from 0 to
/// its value in COUNT_TIME seconds (unscaled time) from SetBeginTime, updated by UpdateTools every
/// frame. Clearing the list puts the numbers still counting at their values at once.
/// </summary>
public class OperationTools
{
    public static OperationTools g_Instan = new OperationTools();

    /// <summary>
    /// Seconds a number takes to count up.
    /// </summary>
    public const float COUNT_TIME = 1f;

    /// <summary>
    /// One number counting up on a label.
    /// </summary>
    public struct NumberAni
    {
        public string NowVaule;
        public string DesVaule;
        public UILabel Label;
        public int Desbits;
        public UISprite Progress;
        public bool Sound;
        public Callback OnDone;
    }

    private readonly List<NumberAni> numbers = new List<NumberAni>();

    private float beginTime;

    public void ClearList()
    {
        for (int i = 0; i < numbers.Count; i++)
        {
            Finish(numbers[i]);
        }
        numbers.Clear();
    }

    public void SetBeginTime()
    {
        beginTime = Time.unscaledTime;
    }

    public void AddNumber(string value, UISprite progress, ref UILabel label, bool sound = false, Callback onDone = null)
    {
        NumberAni ani = new NumberAni();
        ani.DesVaule = value;
        ani.NowVaule = "0";
        ani.Label = label;
        ani.Desbits = value == null ? 0 : value.Length;
        ani.Progress = progress;
        ani.Sound = sound;
        ani.OnDone = onDone;
        numbers.Add(ani);
        if (label != null)
        {
            label.text = ani.NowVaule;
        }
    }

    public void UpdateTools()
    {
        if (numbers.Count == 0)
        {
            return;
        }
        float rate = (Time.unscaledTime - beginTime) / COUNT_TIME;
        if (rate >= 1f)
        {
            ClearList();
            return;
        }
        for (int i = 0; i < numbers.Count; i++)
        {
            NumberAni ani = numbers[i];
            long des;
            if (!long.TryParse(ani.DesVaule, out des))
            {
                continue;
            }
            ani.NowVaule = ((long)(des * rate)).ToString();
            numbers[i] = ani;
            if (ani.Label != null)
            {
                ani.Label.text = ani.NowVaule;
            }
        }
    }

    private static void Finish(NumberAni ani)
    {
        if (ani.Label != null)
        {
            ani.Label.text = ani.DesVaule;
        }
        if (ani.Progress != null)
        {
            ani.Progress.fillAmount = 1f;
        }
        if (ani.OnDone != null)
        {
            ani.OnDone();
        }
    }
}
