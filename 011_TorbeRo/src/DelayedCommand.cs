using App.Strings;
using TorbeRo.Client.Command;

public partial class DelayedCommand : CommandBase, IQueueSerializable
{
    private volatile int runCount;
    private object waitLock = new object();
    public DelayedCommand(CloudNode item, OperationParams parameters) : base(item, null)
    {
        base.A(new CommandEventHandler(this));
        base.BE().BU(true);
        runCount = 0;
        base.Bc(parameters);
    }
    /// <summary>
    /// Only the first run waits up to 5000 ms on waitLock, checks for cancellation, then starts the
    /// handler; any later run only logs.
    /// </summary>
    protected override void WaitAndRun()
    {
        if (base.BE().Bq())
        {
            throw new System.InvalidOperationException(StringTable.GetString926());
        }
        // Increment on a volatile field is not atomic, so two concurrent runs could both read a
        // count other than 1.
        runCount++;
        LogFacade.InfoFormat5(StringTable.GetString935(), runCount);
        if (runCount == 1)
        {
            lock (waitLock)
            {
                // Returns after 5000 ms unless waitLock is pulsed earlier; the cancellation check
                // follows either way.
                System.Threading.Monitor.Wait(waitLock, 5000);
                if (base.aP())
                {
                    throw new System.OperationCanceledException();
                }
            }
            LogFacade.InfoFormat2(StringTable.GetString936(), new object[0]);
            ((CommandEventHandler)base.BE()).A();
            base.BE().BR();
            return;
        }
        LogFacade.InfoFormat5(StringTable.GetString937(), this);
    }
    public override CommandType GetCommandType
    {
        get { return CommandType.GlacierGetInventory; }
    }
    public override bool IsPersistent
    {
        get { return false; }
    }
    public override string GetDescription()
    {
        return StringTable.GetString938();
    }
}
