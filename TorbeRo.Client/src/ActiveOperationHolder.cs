/// <summary>
/// Copy settings that also carry one PendingCounter, read through Header and replaced through
/// SetHeader.
/// </summary>
public class ActiveOperationHolder : CopySettings, IHeaderProvider {
    private PendingCounter m_dataHandle;

    public ActiveOperationHolder() {
    }

    public PendingCounter Header() {
        return this.m_dataHandle;
    }

    public void SetHeader(PendingCounter value) {
        this.m_dataHandle = value;
    }
}
