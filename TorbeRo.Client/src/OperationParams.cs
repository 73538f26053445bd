/// <summary>
/// Base for parameter objects; holds an OperationState that is set through SetOwner and read by
/// GetOwner.
/// </summary>
public abstract class OperationParams {
    private OperationState m_owner;

    public OperationState GetOwner() {
        return this.m_owner;
    }

    public void SetOwner(OperationState value) {
        this.m_owner = value;
    }

    protected OperationParams() {
    }
}
