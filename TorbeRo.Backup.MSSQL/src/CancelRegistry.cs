using System;
using System.Collections.Generic;

/// <summary>
/// Cancellation of one backup: handlers subscribed with A run once when Cancel is called, a removes a
/// handler, and a() tells whether Cancel was called.
/// </summary>
public class CancelRegistry
{
    private readonly List<EventHandler> _handlers = new List<EventHandler>();
    private readonly object _lock = new object();
    private bool _cancelled;

    public void A(EventHandler handler)
    {
        lock (_lock)
        {
            _handlers.Add(handler);
        }
    }

    public void a(EventHandler handler)
    {
        lock (_lock)
        {
            _handlers.Remove(handler);
        }
    }

    public bool a()
    {
        lock (_lock)
        {
            return _cancelled;
        }
    }

    /// <summary>
    /// Called by the engine that runs the backup.
    /// </summary>
    public void Cancel()
    {
        EventHandler[] handlers;
        lock (_lock)
        {
            if (_cancelled)
                return;
            _cancelled = true;
            handlers = _handlers.ToArray();
        }
        foreach (var handler in handlers)
            handler(this, EventArgs.Empty);
    }
}
