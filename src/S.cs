/*
 * Pauses time at start and schedules a callback after five seconds of scaled time. The countdown
 * only advances once pressing A sets the time scale back to 1.
 */
using UnityEngine;
using ZenleRex;

public class S : MonoBehaviour {
    void Start()
    {
        Time.timeScale = 0;
        TimerHelper.Invoke(OnDelayElapsed, 5,false);
        UnityEngine.Debug.LogError(111111111111111111L);
    }

    void OnDelayElapsed()
    {
        UnityEngine.Debug.LogError(111111111111111111L);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Time.timeScale = 1;
        }
    }
}

/// <summary>
/// Small mutable wrapper around one integer.
/// </summary>
class ValueHolder
{
    public int value;

    public ValueHolder(int value)
    {
        this.value = value;
    }
}
