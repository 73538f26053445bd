/// <summary>
/// Parameters carrying one ItemCache; GetOwner returns it, hiding the inherited GetOwner.
/// </summary>
public class DataHolder : OperationParams {
    private ItemCache m_item;

    internal DataHolder() {
    }

    public ItemCache GetOwner() {
        return this.m_item;
    }

    public void SetData(ItemCache value) {
        this.m_item = value;
    }
}
