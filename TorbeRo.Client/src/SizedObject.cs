/// <summary>
/// Adds to ObjectBase a byte count anyone can read but only subclasses set.
/// </summary>
public class SizedObject : ObjectBase {
    private long byteCount;

    public long GetByteCount() {
        return this.byteCount;
    }

    protected void SetByteCount(long a) {
        this.byteCount = a;
    }
}
