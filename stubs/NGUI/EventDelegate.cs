// Stand-in for NGUI's EventDelegate (UI library not rebuilt): a callback bound to a method by name or by delegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    // The object the method runs on (a MonoBehaviour, a closure, or null for a static method).
    object mTarget;
    string mMethodName;
    MethodInfo mMethod;
    // Built on first use; not kept by copies of a view, which rebuild it for their own target.
    Callback mCached;
    bool mWarned;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mTarget as MonoBehaviour; }
    }

    public string methodName
    {
        get { return mMethodName; }
    }

    // True when there is a method to call and its target has not been destroyed.
    public bool isValid
    {
        get { return mMethod != null && TargetAlive(); }
    }

    void Set(Callback call)
    {
        mCached = null;
        if (call == null)
        {
            mTarget = null;
            mMethod = null;
            mMethodName = null;
            return;
        }
        mTarget = call.Target;
        mMethod = call.Method;
        mMethodName = call.Method.Name;
        mCached = call;
    }

    void Set(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
        mMethod = null;
        mCached = null;
        if (ReferenceEquals(target, null) || string.IsNullOrEmpty(methodName))
        {
            return;
        }
        mMethod = FindMethod(target.GetType(), methodName);
    }

    // The parameterless method of that name, private ones and those of base classes included.
    static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            for (int i = 0; i < methods.Length; i++)
            {
                // Only parameterless, non-generic methods are found, so a name that matches only
                // methods with parameters leaves mMethod null and Execute returns false. NGUI's
                // own EventDelegate can also bind methods that take parameters.
                if (methods[i].Name == name && methods[i].GetParameters().Length == 0 && !methods[i].ContainsGenericParameters)
                {
                    return methods[i];
                }
            }
        }
        return null;
    }

    bool TargetAlive()
    {
        UnityEngine.Object o = mTarget as UnityEngine.Object;
        if (!ReferenceEquals(o, null))
        {
            return o != null;
        }
        return true;
    }

    // Runs the method. Answers false when there is nothing to run (unknown method, destroyed target).
    public bool Execute()
    {
        if (mMethod == null)
        {
            if (!mWarned && !string.IsNullOrEmpty(mMethodName))
            {
                mWarned = true;
                Debug.LogWarning("EventDelegate: no method " + ToString());
            }
            return false;
        }
        if (!TargetAlive())
        {
            return false;
        }
        if (mCached == null || !ReferenceEquals(mCached.Target, mMethod.IsStatic ? null : mTarget))
        {
            mCached = Bind();
        }
        mCached();
        return true;
    }

    Callback Bind()
    {
        object t = mMethod.IsStatic ? null : mTarget;
        if (mMethod.ReturnType == typeof(void))
        {
            return (Callback)Delegate.CreateDelegate(typeof(Callback), t, mMethod);
        }
        MethodInfo m = mMethod;
        return delegate
        {
            try
            {
                m.Invoke(t, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        };
    }

    public void Clear()
    {
        mTarget = null;
        mMethod = null;
        mMethodName = null;
        mCached = null;
    }

    bool SameAs(object target, MethodInfo method, string name)
    {
        if (!ReferenceEquals(mTarget, target))
        {
            return false;
        }
        if (mMethod != null && method != null)
        {
            return mMethod == method;
        }
        return mMethodName == name;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        Callback call = obj as Callback;
        if (call != null)
        {
            return SameAs(call.Target, call.Method, call.Method.Name);
        }
        EventDelegate other = obj as EventDelegate;
        if (other != null)
        {
            return SameAs(other.mTarget, other.mMethod, other.mMethodName);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return mMethodName == null ? 0 : mMethodName.GetHashCode();
    }

    public override string ToString()
    {
        string typeName = mTarget == null ? (mMethod != null && mMethod.DeclaringType != null ? mMethod.DeclaringType.Name : "null") : mTarget.GetType().Name;
        return typeName + "/" + mMethodName;
    }

    // Runs every entry of a copy of the list, so handlers may change the list itself.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0)
        {
            return;
        }
        // No entry is ever dropped after it runs, because this stub has no one-shot flag. NGUI's
        // Add can mark an entry as one-shot, and its list Execute then removes that entry after it
        // runs once.
        EventDelegate[] copy = list.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (copy[i] != null)
            {
                copy[i].Execute();
            }
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].isValid)
            {
                return true;
            }
        }
        return false;
    }

    // Adds the callback unless an equal one (same target and method) is already in the list.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return null;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                return list[i];
            }
        }
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(ev))
            {
                return;
            }
        }
        list.Add(ev);
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        list.Clear();
        return Add(list, callback);
    }

    public static void Set(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null)
        {
            return;
        }
        list.Clear();
        Add(list, ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null || callback == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null)
        {
            return false;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(ev))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
