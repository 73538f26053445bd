/// <summary>
/// Queue item that exposes its typed parameter set.
/// </summary>
public class ParameterizedQueueItem : QueueItemBase
{
    /// <summary>
    /// Initializes a new instance of the ParameterizedQueueItem class.
    /// </summary>
    /// <param name="source">Source entry.</param>
    /// <param name="target">Target object.</param>
    /// <param name="parameters">Item parameters.</param>
    public ParameterizedQueueItem(IEntry source, IOTargetObject target, ParameterSet parameters)
        : base(source, target, parameters)
    {
    }

    /// <summary>
    /// Gets the item parameters.
    /// </summary>
    public ParameterSet GetParameters()
    {
        // The cast holds because the constructor passes a ParameterSet to the base; it throws
        // InvalidCastException if Parameters is replaced with another type.
        return (ParameterSet)base.Parameters;
    }
}
