using TorbeRo.Client.Command;

public class RestoreCommand : CommandBase
{
    public RestoreCommand(JobContextOptions options)
        : base(options)
    {
    }

    protected override void Run()
    {
        // Task must be a JobContextOptions; any other type throws InvalidCastException here.
        JobContextOptions t = (JobContextOptions)Task;
        t.GetRequest().CreateClient().Restore(t.GetOptions(), t.GetVaultName(), t.GetAccountId(), this);
    }

    public override CommandType CommandType
    {
        get { return CommandType.GlacierSmartRestore; }
    }

}
