/*
 * Holds a string key with a list of untyped event parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThreadEvent
{
    public string Key;
    public List<object> evParams = new List<object>();
}
