using System;

/// <summary>
/// Common shape for drive items: open, start, stop, refresh, and report completion. The members
/// take the method form their callers use; AddRefreshed/RemoveRefreshed subscribe to the completion
/// (CompletionEventArgs) and to the start of the work (EventArgs).
/// </summary>
public interface IDriveItem
{
    char Letter();
    string ItemPath();
    ItemProperties Properties();
    int Position();
    void Position(int value);
    ItemStatus Status();

    void Refresh();
    void Open();
    void Close();
    void Start();
    void Stop();

    string Title();

    void AddRefreshed(EventHandler<CompletionEventArgs> value);
    void RemoveRefreshed(EventHandler<CompletionEventArgs> value);
    void AddRefreshed(EventHandler<EventArgs> value);
    void RemoveRefreshed(EventHandler<EventArgs> value);
}
