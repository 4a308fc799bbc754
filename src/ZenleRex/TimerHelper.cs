/*
 * Runs an action after a delay using a coroutine on the TimerHelper singleton. It counts down real
 * time by default, or scaled game time when isIgnore is false.
 */
using System.Collections;
using UnityEngine;
using System;

namespace ZenleRex
{
    public class TimerHelper : MonoSingleton<TimerHelper>
    {

        public static void Invoke(Action action, float time, bool isIgnore = true)
        {
            Instance.StartCoroutine(Instance.DelayInvoke(action,time,isIgnore));
        }

        private IEnumerator DelayInvoke(Action action, float time, bool isIgnore = true)
        {
            var timer = time;
            // A zero or negative delay runs the action at once, inside the Invoke call itself.
            if (timer <= 0F)
            {
                action?.Invoke();
                yield break;
            }

            while (timer > 0)
            {
                if (isIgnore)
                {
                    timer -= Time.unscaledDeltaTime;
                }
                else
                {
                    // Scaled delta time is zero while Time.timeScale is 0, so the countdown
                    // pauses.
                    timer -= Time.deltaTime;
                }

                yield return null;
            }

            if (action != null)
            {
                action();
            }
        }
    }
}
