/*
 * Declares a cancellation contract: a Cancel call, a Cancelled flag, and two events.
 */
using System;

namespace TorbeRo.Base.StreamImpl
{
    public interface ICancelable
    {
        event EventHandler WasCancelled;

        event EventHandler CancelReady;

        Boolean Cancelled { get; }

        void Cancel();
    }
}
