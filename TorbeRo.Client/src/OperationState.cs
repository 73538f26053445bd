/// <summary>
/// Abstract base type for operation state objects; it holds no members.
/// </summary>
public abstract class OperationState {
    protected OperationState() {
    }
}
