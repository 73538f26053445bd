/*
 * Runs as a command whose first execution waits up to five seconds under a lock, stops if
 * cancelled, and then calls members on Worker; any later execution only logs. It reports the
 * Glacier get-inventory command kind and says it is not serializable.
 */
using IQueueSerializable = IQueueItemSerializer;
using App.Strings;
using TorbeRo.Client.Command;

public partial class DelayedCommand : CommandBase, IQueueSerializable
{
    private volatile int runCount;
    private object waitLock = new object();
    public DelayedCommand(CloudNode item, OperationParams parameters) : base(item, null)
    {
        SetExecutionContext(new CommandEventHandler(this));
        Worker.BU(true);
        runCount = 0;
        SetStatus(parameters);
    }
    protected override void Execute()
    {
        // The check happens before the run count changes, so a refused run does not use up the
        // first-run branch.
        if (Worker.Bq())
        {
            throw new System.InvalidOperationException(StringTable.GetString926());
        }
        // The run count picks the branch: only run 1 waits and calls Worker, while run 2 and any
        // later run just log.
        runCount++;
        LogFacade.InfoFormat5(StringTable.GetString935(), runCount);
        if (runCount == 1)
        {
            lock (waitLock)
            {
                // The wait ends after at most 5000 ms. The cancel check comes after it, so a
                // cancel during the wait throws OperationCanceledException and Worker is not
                // called.
                System.Threading.Monitor.Wait(waitLock, 5000);
                if (IsCancelled())
                {
                    throw new System.OperationCanceledException();
                }
            }
            LogFacade.InfoFormat2(StringTable.GetString936(), new object[0]);
            ((CommandEventHandler)Worker).A();
            Worker.BR();
            return;
        }
        LogFacade.InfoFormat5(StringTable.GetString937(), this);
    }
    public override CommandType CommandKind()
    {
        return CommandType.GlacierGetInventory;
    }
    public bool IsSerializable
    {
        get { return false; }
    }
    public override string Description()
    {
        return StringTable.GetString938();
    }
}
