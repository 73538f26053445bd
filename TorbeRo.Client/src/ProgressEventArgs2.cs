using System;
using TorbeRo.Client.Log;

/// <summary>
/// Progress of a loader: how many of the counted files are done, and the loader's state.
/// </summary>
public class ProgressEventArgs2 : EventArgs
{
    public ProgressEventArgs2(int total, int done, LoaderState state)
    {
        Total = total;
        Done = done;
        State = state;
    }

    public int Total { get; private set; }

    public int Done { get; private set; }

    public LoaderState State { get; private set; }
}
