/// <summary>
/// A parameterless handler, used for completion callbacks and Messenger events.
/// </summary>
public delegate void Callback();

/// <summary>
/// A handler with one argument.
/// </summary>
public delegate void Callback<T>(T arg);
