/*
 * Filter value holding one flag (IsFlagged); two ListingKey objects are equal when their flags
 * match, and any other object is compared by the base Equals.
 */
using StateKey = NodeFilter;
public class ListingKey : StateKey
{
    private bool flagged;

    public ListingKey(bool flagged)
    {
        IsFlagged = flagged;
    }

    public bool IsFlagged
    {
        get { return flagged; }
        set { flagged = value; }
    }

    public override bool Equals(object obj)
    {
        if (obj is ListingKey)
        {
            return object.Equals(IsFlagged, ((ListingKey)obj).IsFlagged);
        }
        return base.Equals(obj);
    }
}
