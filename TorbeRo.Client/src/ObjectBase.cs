/// <summary>
/// An empty base class with a parameterless constructor and no state.
/// </summary>
public class ObjectBase {
    public ObjectBase() {
    }
}
