/*
 * Coroutine helper that, once started with StartCoroutine, waits the given scaled seconds via
 * WaitForSeconds and then runs the action once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 功能：延时调用
/// </summary>
public class DelayToInvoke : MonoBehaviour {

    public static IEnumerator DelayToInvokeDo(Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action();
    }
}
