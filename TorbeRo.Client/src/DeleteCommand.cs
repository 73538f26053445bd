/*
 * Runs as a Delete-kind command whose work is a Refresh on its location with the state's secondary
 * flag, done only after the owner counter of its RunState reaches zero; the secondary counter is
 * decremented even when that call throws.
 */
using TorbeRo.Client.Command;

public class DeleteCommand : CommandBase {

    public DeleteCommand(CloudNode ty, StorageFolder gb, OperationParams d0) : base(ty, gb) {
            // Execute casts the status to RunState, so a supplied d0 must be a RunState as well.
            SetStatus(d0 ?? new RunState(true));
        }

    public override ICloudObject Clone()
        {
            if (this.GetStrategy() != null && (object)this.GetStrategy() is PromptResponseHandler)
            {
                ((PromptResponseHandler)(object)this.GetStrategy()).Prompt((string)null);
            }
            // Returns this same instance, not a copy.
            return this;
        }

    protected override void Execute()
    {
        object q = base.Status;
        RunState fh = (RunState)((object)q);
        try
        {
            if (fh.GetOwner() != null)
            {
                fh.GetOwner().WaitForZero();
            }

            this.location.Refresh(fh.GetSecondaryFlag(), this);
        }
        finally
        {
            if (fh.GetSecondaryCounter() != null)
                {
                    fh.GetSecondaryCounter().Decrement();
                }
        }
    }

    public override CommandType CommandKind()
    {
        return CommandType.Delete;
    }

    public override bool IsEnabled()
    {
        return false;
    }
}
