using System;

/// <summary>
/// Common shape for drive items: open, start, stop, refresh, and report completion.
/// </summary>
public interface IDriveItem
{
    char Letter { get; }
    string ItemPath { get; }
    ItemProperties Properties { get; }
    int Position { get; set; }
    ItemStatus Status { get; }

    void Refresh();
    void Open();
    void Close();
    void Start();
    void Stop();

    string Title { get; }

    event EventHandler<CompletionEventArgs> Completed;
    event EventHandler<EventArgs> Refreshed;
}
