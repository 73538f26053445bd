/*
 * Contract for a settings tab page: it raises Changed, reports whether it is changed or valid and
 * any error message, and applies or cancels edits.
 */
using System.Windows.Forms;

public interface ISettingsPage {
    event System.EventHandler Changed;
    bool Apply();
    void Cancel();
    void Init();
    PendingSelectTabControl CustomTabControl { get; set; }
    System.Windows.Forms.TabPage TabPage { get; set; }
    bool IsChanged { get; }
    bool IsValid { get; }
    string ErrorMessage { get; }
    bool IsInit { get; }
    bool IsSaveInBackground { get; }
    bool IsRestartService { get; }
    /// <summary>
    /// These signatures match BackgroundWorker's DoWork and RunWorkerCompleted handlers, so
    /// initialization work can be attached to a worker.
    /// </summary>
    void InitDoWork(object sender, System.ComponentModel.DoWorkEventArgs e);
    void InitCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e);
    void TabPage_Leave(object sender, System.EventArgs e);
    void SetFocusToInvalidControl();
}
