/// <summary>
/// Pairing of an int, returned by GetOwner, with a ChunkRange; the constructor sets both once
/// through private setters.
/// </summary>
public class IndexedItem : OperationParams {
    private int m_count;

    private ChunkRange m_item;

    public int GetOwner() {
        return this.m_count;
    }

    private void SetIndex(int value) {
        this.m_count = value;
    }

    public ChunkRange GetItem() {
        return this.m_item;
    }

    private void SetItem(ChunkRange value) {
        this.m_item = value;
    }

    public IndexedItem(int _Count, ChunkRange _Item) {
        this.SetIndex(_Count);
        this.SetItem(_Item);
    }
}
