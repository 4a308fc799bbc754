/// <summary>
/// A test on one item: true keeps it (CollectionsHelper filters).
/// </summary>
public delegate bool ComparerOneHandle<T>(T x);
