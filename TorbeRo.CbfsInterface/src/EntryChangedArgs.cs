using System;

/// <summary>
/// Carries the new stage of a CallbackFileSystemHost to CurrentEntryChanged handlers.
/// </summary>
public class EntryChangedArgs : EventArgs
{
    public EntryChangedArgs(ProcessingStage state)
    {
        State = state;
    }

    public ProcessingStage State { get; private set; }
}
