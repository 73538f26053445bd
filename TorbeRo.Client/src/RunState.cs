/// <summary>
/// Parameters holding two PendingCounters and two flags. The constructor fixes the secondary flag,
/// while the counters and the primary flag can be set afterwards.
/// </summary>
public class RunState : OperationParams {
    private PendingCounter m_primaryCounter;
    private PendingCounter m_secondaryCounter;
    private bool m_primaryFlag;
    private bool m_secondaryFlag;

    public RunState(bool _Switch) {
        this.SetSecondaryFlag(_Switch);
    }

    /// <summary>
    /// Returns the primary counter and hides OperationParams.GetOwner, so a reference typed as
    /// OperationParams gets the OperationState instead.
    /// </summary>
    public PendingCounter GetOwner() {
        return this.m_primaryCounter;
    }

    public void SetPrimaryCounter(PendingCounter value) {
        this.m_primaryCounter = value;
    }

    public PendingCounter GetSecondaryCounter() {
        return this.m_secondaryCounter;
    }

    public void SetSecondaryCounter(PendingCounter value) {
        this.m_secondaryCounter = value;
    }

    public bool GetPrimaryFlag() {
        return this.m_primaryFlag;
    }

    public void SetPrimaryFlag(bool value) {
        this.m_primaryFlag = value;
    }

    public bool GetSecondaryFlag() {
        return this.m_secondaryFlag;
    }

    private void SetSecondaryFlag(bool value) {
        this.m_secondaryFlag = value;
    }
}
