/*
 * Static helpers that sort, filter and pick the minimum or maximum entry of SortedDictionary and
 * List collections using caller-supplied delegates. Dictionary sorts build a new SortedDictionary
 * that is ordered through KeyComparer or ValueComparer, while ListSort reorders the given list in
 * place. KeyComparer turns a boolean "x after y" delegate into an IComparer. ValueComparer looks
 * keys up in the source dictionary and compares their values instead. Every helper returns null
 * when the collection or delegate is null, and the min/max pair returns default(T1) in that case
 * and for an empty list, so callers must check the result.
 */
using System;
using System.Collections.Generic;

public class CollectionsHelper 
{
    /// <summary>
    /// 字典排序
    /// </summary>
    public static SortedDictionary<T1, T2> SortedDictSortWithKey<T1, T2>(SortedDictionary<T1, T2> sd,
        ComparerTwoHandle<T1> comparerTwoHandler)
    {
        if (sd == null || comparerTwoHandler== null)
        {
            return null;
        }

        // Builds a new dictionary ordered by the wrapped delegate. Only the local parameter is
        // reassigned, so the caller's dictionary keeps its old order.
        sd = new SortedDictionary<T1, T2>(sd, new KeyComparer<T1>(comparerTwoHandler));

        return sd;
    }


    public static SortedDictionary<T1, T2> SortedDictSortWithValue<T1, T2>(SortedDictionary<T1, T2> sd,
    ComparerTwoHandle<T2> comparerTwoHandler)
    {
        if (sd == null || comparerTwoHandler == null)
        {
            return null;
        }

        SortedDictionary<T1, T2> reSd = null;
        // ValueComparer reads values through sd while reSd is being filled. Keys that are equal
        // under sd's own comparer compare as 0, and any other pair is ordered by the values stored
        // for those keys.
        reSd = new SortedDictionary<T1, T2>(sd, new ValueComparer<T1, T2>(sd, comparerTwoHandler));

        return reSd;
    }

    public static SortedDictionary<T1, T2> DictionaryFind<T1,T2>(SortedDictionary<T1,T2> sd, ComparerOneHandle<T2> comparerOneHandle)
    {
        if (sd == null || comparerOneHandle == null)
        {
            return null;
        }

        // Reusing the source comparer keeps the filtered result in the same key order as sd.
        SortedDictionary<T1, T2> reSd = new SortedDictionary<T1, T2>(sd.Comparer);

        foreach(var i in sd)
        {
            // Only entries whose value passes the predicate are copied. Keys come out of sd
            // already unique under the same comparer, so Add never meets a duplicate.
            if (comparerOneHandle(i.Value))
            {
                reSd.Add(i.Key, i.Value);
            }
        }

        return reSd;
    }

    public static List<T> ListSort <T>(List<T> l, ComparerTwoHandle<T> comparerTwoHandler)
    {
        if (l == null || comparerTwoHandler == null)
        {
            return null;
        }

        // Sorts the caller's list in place and returns that same instance, not a copy.
        l.Sort(new KeyComparer<T>(comparerTwoHandler));

        return l;
    }

    public static List<T> ListFind<T>(List<T> l, ComparerOneHandle<T> comparerOneHandle)
    {
        if (l == null || comparerOneHandle == null)
        {
            return null;
        }

        // Matches go into a new list in their original order, and the input list is left
        // unchanged.
        List<T> reL = new List<T>();
        foreach (var i in l)
        {
            if (comparerOneHandle(i))
            {
                reL.Add(i);
            }
        }

        return reL;
    }

    public static T1 ListFindMin<T1, T2>(List<T1> l, ReAnoWithOne<T1, T2> retAnoWithOne) where T2 : IComparable<T2>
    {
        if (l == null || l.Count == 0 || retAnoWithOne == null)
        {
            return default(T1);
        }

        // The first element seeds both the key and the result, and the key delegate is called
        // again for each later candidate. Example: keys 5, 2, 2 return the element at index 1,
        // because only a strictly smaller key replaces the current one.
        T2 minKey = retAnoWithOne(l[0]);
        T1 minValue = l[0];
        for (int i = 1, count = l.Count; i < count; i++)
        {
            if (retAnoWithOne(l[i]).CompareTo(minKey) < 0)
            {
                minValue = l[i];
                minKey = retAnoWithOne(l[i]);
            }
        }

        return minValue;
    }

    public static T1 ListFindMax<T1, T2>(List<T1> l, ReAnoWithOne<T1, T2> retAnoWithOne) where T2 : IComparable<T2>
    {
        if (l == null || l.Count == 0 ||retAnoWithOne == null)
        {
            return default(T1);
        }

        T2 maxKey = retAnoWithOne(l[0]);
        T1 maxValue = l[0];
        for (int i = 1, count = l.Count; i < count; i++)
        {
            // The strict greater-than keeps the earliest element on ties. For example, keys 1, 4,
            // 4 yield the element at index 1.
            if (retAnoWithOne(l[i]).CompareTo(maxKey) > 0)
            {
                maxValue = l[i];
                maxKey = retAnoWithOne(l[i]);
            }
        }

        return maxValue;
    }


}

/** KeyComparer
 * 比较器
 **/ 
public class KeyComparer<T>: IComparer<T>
{
    private ComparerTwoHandle<T> _comparerTwoHandler;

    public KeyComparer(ComparerTwoHandle<T> comparerTwoHandler)
    {
        _comparerTwoHandler = comparerTwoHandler;
    }

    /// <summary>
    /// Returns 0 only for equal items. A true from the handler places x after y,
    /// and a false places it before.
    /// </summary>
    public int Compare(T x, T y)
    {
        // Equality is checked with EqualityComparer<T>.Default, so equal items return 0 without
        // the handler being called.
        if (EqualityComparer<T>.Default.Equals(x, y))
        {
            return 0;
        }

        if (_comparerTwoHandler(x, y))
        {
            return 1;
        }

        return -1;

    }
}

/// <summary>
/// 按值比较器
/// </summary>
public class ValueComparer<T1, T2>: IComparer<T1>
{
    /// <summary>
    /// The source dictionary is held so that Compare can fetch the value for each key.
    /// </summary>
    private SortedDictionary<T1, T2> _sd;
    private ComparerTwoHandle<T2> _comparerTwoHandler;

    public ValueComparer(SortedDictionary<T1, T2> sd, ComparerTwoHandle<T2> comparerTwoHandler)
    {
        _sd = sd;
        _comparerTwoHandler = comparerTwoHandler;
    }

    public int Compare(T1 x, T1 y)
    {
        UnityEngine.Debug.Log(GetHashCode());

        // Key identity is decided by the source dictionary's comparer, so comparing a key with
        // itself yields 0 before any value lookup.
        if (_sd.Comparer.Compare(x, y) == 0)
        {
            return 0;
        }


        // Indexing sd throws KeyNotFoundException for a key it does not hold. When this comparer
        // is built from sd in SortedDictSortWithValue, every key being sorted is present.
        if (_comparerTwoHandler(_sd[x], _sd[y]))
        {
            return 1;
        }

        return -1;
    }


}
