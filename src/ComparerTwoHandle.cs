/// <summary>
/// An order test on two items: true places x after y (CollectionsHelper sorts).
/// </summary>
public delegate bool ComparerTwoHandle<T>(T x, T y);
