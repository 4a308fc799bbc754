/// <summary>
/// A key selector: returns the value of x that CollectionsHelper compares.
/// </summary>
public delegate T2 ReAnoWithOne<T1, T2>(T1 x);
