/*
 * Blocks on a ManualResetEvent stored in State, then throws any error set through SetError.
 */
using System.Threading;

using TorbeRo.Client.Command;

public class WaitCommand : CommandBase {
    
    private System.Exception error;

    /// <summary>
    /// Returns the error stored by SetError.
    /// </summary>
    public new System.Exception GetEncryptionSettings() {
        return error;
    }

    public void SetError(System.Exception exception) {
        error = exception;
    }

    public WaitCommand(FileSystemItem item, DestinationItem dest)
        : base(item, dest) {
        CommandType = CommandType.Wait;
    }

    public WaitCommand(object origin) : base(origin) {
        CommandType = CommandType.Wait;
    }

    protected override void Execute() {
        // Other State values skip both the wait and the error check.
        if (State is ManualResetEvent) {
            ((ManualResetEvent) State).WaitOne();
            if (GetEncryptionSettings() != null) {
                throw GetEncryptionSettings();
            }
        }
    }
}
