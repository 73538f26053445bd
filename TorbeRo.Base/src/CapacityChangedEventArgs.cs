using System;

/// <summary>
/// Event parameters for buffer reallocation
/// used to notify caller about buffer growing
/// </summary>
public class CapacityChangedEventArgs : EventArgs
{
    /// <summary>
    /// Gets old capacity allocated
    /// </summary>
    public long OldCapacity { get; private set; }

    /// <summary>
    /// Gets new capacity allocated
    /// </summary>
    public long NewCapacity { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CapacityChangedEventArgs"/> class
    /// </summary>
    /// <param name="capacity">
    /// new buffer capacity
    /// </param>
    /// <param name="oldCapacity">
    /// old buffer capacity
    /// </param>
    public CapacityChangedEventArgs(long capacity, long oldCapacity)
    {
        // Note the argument order is new first, then old.
        this.NewCapacity = capacity;
        this.OldCapacity = oldCapacity;
    }
}
