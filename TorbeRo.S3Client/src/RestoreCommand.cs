using TorbeRo.Client.Command;

public class ArchiveRestoreCommand : CommandBase
{
    public ArchiveRestoreCommand(JobContextOptions options)
        : base(options)
    {
    }

    protected override void Execute()
    {
        // The tag must be a JobContextOptions; any other type throws InvalidCastException here.
        JobContextOptions t = (JobContextOptions)Tag;
        t.GetRequest().CreateClient().Restore(t.GetOptions(), t.GetVaultName(), t.GetAccountId(), this);
    }

    public override CommandType CommandKind()
    {
        return CommandType.GlacierSmartRestore;
    }

}
