/*
 * Sequence id wrapper around a long. Ordering, hashing, the comparison operators and the nested
 * comparer all go through the numeric value, so ids sort in the order ItemSequence hands them out.
 */
using System;
using System.Collections.Generic;
using App.Text;

public struct ItemProperties : IComparable, IComparable<ItemProperties> {
    long _Val;

    public long Value() {
        return _Val;
    }

    public ItemProperties(long v) {
        _Val = v;
    }

    public override int GetHashCode() {
        return Value().GetHashCode();
    }

    public int CompareTo(ItemProperties other) {
        return Value().CompareTo(other.Value());
    }

    /// <summary>
    /// The non-generic comparison accepts only another ItemProperties; anything else, including
    /// null, throws NotSupportedException.
    /// </summary>
    public int CompareTo(object other) {
        if (other is ItemProperties) {
            return CompareTo((ItemProperties) other);
        }

        throw new NotSupportedException(Resources.StringTable.GetString119());
    }

    public static bool operator >(ItemProperties a, ItemProperties b) {
        return compare(a, b) > 0;
    }

    public static bool operator <(ItemProperties a, ItemProperties b) {
        return compare(a, b) < 0;
    }

    /// <summary>
    /// Equality is by value: two ids built from the same long compare equal.
    /// </summary>
    public static bool operator ==(ItemProperties a, ItemProperties b) {
        return compare(a, b) == 0;
    }

    public static bool operator !=(ItemProperties a, ItemProperties b) {
        return compare(a, b) != 0;
    }

    static int compare(ItemProperties a, ItemProperties b) {
        return a.CompareTo(b);
    }

    /// <summary>
    /// Returns a new comparer on each call, with the same ordering as CompareTo.
    /// </summary>
    public static IComparer<ItemProperties> GetComparer() {
        return new SequenceComparer();
    }

    public override string ToString() {
        return _Val.ToString();
    }

    class SequenceComparer : IComparer<ItemProperties> {
        public int Compare(ItemProperties a, ItemProperties b) {
            return compare(a, b);
        }
    }
}
