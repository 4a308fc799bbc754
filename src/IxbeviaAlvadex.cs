/// <summary>
/// Delegate types of the Ixbevia timers.
/// </summary>
public static class IxbeviaAlvadex
{
    /// <summary>
    /// A timer callback; it gets back the id the timer was registered with.
    /// </summary>
    public delegate void IxbeviaDelegate2(object id);
}
