/*
 * Tracks hourly usage amounts day by day and reserves a run of consecutive hours whose per-hour
 * amount stays within a limit. DayBucket holds one day and its 24 hourly buckets, and DayLedger
 * keeps these buckets in a list sorted by day. Reserve first advances the window to the requested
 * time, which drops earlier days. FindSpan then uses FindSlot to pick a starting hour and
 * TakeSlots to check the hours that follow, extending the ledger forward whenever a run needs more
 * days. Amounts are added only when the run starts at the requested hour; otherwise the wait in
 * milliseconds is reported instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.Strings;

/// <summary>
/// Holds one day, reduced to midnight by the constructor, and its 24 hourly buckets, each created
/// with this day and its hour index 0 to 23.
/// </summary>
class DayBucket
{
    public const int HoursPerDay = 24;

    DateTime day;
    UsageBucket[] hours;

    public DateTime Day() { return day; }
    private void SetDay(DateTime date)
    {
        day = date;
    }

    public DayBucket(DateTime date)
    {
        SetDay(date.Date);
        SetHours(new UsageBucket[HoursPerDay]);

        for (int i = 0; i < HoursPerDay; i++)
            Hours()[i] = new UsageBucket(this, i);
    }

    public UsageBucket[] Hours() { return hours; }
    void SetHours(UsageBucket[] value)
    {
        hours = value;
    }

    /// <summary>
    /// Only the calendar parts are compared, so any time on the same date matches; IsBefore also
    /// drops the argument's time, so a bucket is never before a later moment of its own day.
    /// </summary>
    public bool ContainsDate(DateTime date)
    {
        return Day().Year == date.Year && Day().Month == date.Month && Day().Day == date.Day;
    }

    public bool IsBefore(DateTime date) { return Day() < date.Date; }

    public override string ToString()
    {
        return Day().ToString(CultureInfo.CurrentCulture);
    }
}

/// <summary>
/// Each key is the same object as its value, and the comparer orders by day, so the list stays in
/// date order and a second bucket for a stored day counts as a duplicate key.
/// </summary>
class DayLedger : SortedList<DayBucket, DayBucket>
{
    /// <summary>
    /// Set only by the Advance overloads; WindowStart is passed to ExtendTo, which uses it only
    /// when the ledger is empty.
    /// </summary>
    private DateTime windowStart;
    private DateTime windowEnd;

    public DayLedger() : base(new DayComparer()) { }

    /// <summary>
    /// Because the list is sorted, the scan stops at the first day that is not before the cutoff;
    /// removal happens afterwards so the list is not changed while it is indexed.
    /// </summary>
    void RemoveDaysBefore(DateTime date)
    {
        var toDelete = new List<DayBucket>();
        for (int i = 0; i < Count; i++)
        {
            var m = Values[i];
            if (!m.IsBefore(date))
                break;
            toDelete.Add(m);
        }

        foreach (var d in toDelete)
            Remove(d);
    }
    /// <summary>
    /// Walks day by day from the last stored day, or from start when the ledger is empty, through
    /// end's date, so no gaps appear; ContainsKey skips the day that already exists. Example: last
    /// day D and end at noon of D+2 adds D+1 and D+2.
    /// </summary>
    void ExtendTo(DateTime start, DateTime end)
    {
        end = end.Date;

        var prev = new DayBucket(start);

        if (Count > 0)
            prev = Values[Count - 1];

        for (DateTime i = prev.Day(); i <= end; i = i.AddDays(1))
        {
            var m = new DayBucket(i);
            if (!ContainsKey(m))
                Add(m, m);
        }
    }
    /// <summary>
    /// Skips hours before time truncated to the hour and returns the first empty hour, or the first
    /// whose stored amount plus the new one is at most limit (limit 10, stored 7, amount 3 gives
    /// 10, which fits); returns null when no stored hour qualifies.
    /// </summary>
    UsageBucket FindSlot(DateTime time, double amount, double limit)
    {
        for (int i = 0; i < Count; i++)
        {
            var m = Values[i];
            for (int j = 0; j < m.Hours().Length; j++)
            {
                var n = m.Hours()[j];

                if (n.EffectiveTime < new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0))
                    continue;

                if (!n.HasAmount)
                    return n;
                // Returns the first hour where adding this amount stays within the limit; FindSpan
                // checks the hours that follow it.
                if (n.Amount + amount <= limit)
                    return n;
            }
        }

        return null;
    }
    /// <summary>
    /// Each rejected candidate makes the search resume one hour later; the ledger is extended
    /// before TakeSlots so the run never reads past the last day, and null is returned once
    /// FindSlot finds nothing more.
    /// </summary>
    UsageBucket FindSpan(DateTime time, double amount, double limit, int hours)
    {
        var from = time;
        while (true)
        {
            var cell = FindSlot(from, amount, limit);
            if (cell == null)
                return null;
            ExtendTo(WindowStart(), cell.EffectiveTime.AddHours(hours));
            if (TakeSlots(cell, hours).All(v => !v.HasAmount || v.Amount + amount <= limit))
                return cell;
            from = cell.EffectiveTime.AddHours(1);
        }
    }
    /// <summary>
    /// Wraps from hour 23 to hour 0 of the next stored day, which relies on the days being
    /// contiguous as ExtendTo keeps them. Example: first at hour 22 and count 4 gives hours 22 and
    /// 23, then hours 0 and 1 of the next day.
    /// </summary>
    List<UsageBucket> TakeSlots(UsageBucket first, int count)
    {
        var result = new List<UsageBucket>(count);
        var cell = IndexOfKey(first.Period);
        var slot = first.OffsetHours;

        while (result.Count < count)
        {
            result.Add(Values[cell].Hours()[slot]);
            if (++slot >= 24)
            {
                slot = 0;
                cell++;
            }
        }
        return result;
    }

    public void Advance(DateTime start, DateTime end)
    {
        RemoveDaysBefore(start);
        ExtendTo(start, end);
        SetWindowStart(start);
        SetWindowEnd(end);
    }
    /// <summary>
    /// Only the start moves, and only forward; an earlier start throws, while the end and the days
    /// ahead are kept.
    /// </summary>
    public void Advance(DateTime start)
    {
        if (start < WindowStart())
            throw new InvalidOperationException(StringTable.me());

        RemoveDaysBefore(start);
        SetWindowStart(start);
    }

    public RangeResult Reserve(DateTime time, long size, int hours, double limit)
    {
        // Spreads size evenly over hours in units of 1024*1024 bytes: 2147483648 bytes over 4
        // hours gives 2048 / 4 = 512 per hour.
        double g = size / 1024.0 / 1024.0 / hours;

        Advance(time, time);

        var cell = FindSpan(time, g, limit, hours);
        // When nothing fits in the stored days, one more day past the last hour is added and the
        // search runs again.
        if (cell == null)
        {
            var p = LastSlot().EffectiveTime;
            var s = p.AddHours(1);
            ExtendTo(WindowStart(), s);
            cell = FindSpan(time, g, limit, hours);
        }

        var e1 = cell.EffectiveTime;
        var e2 = e1.AddHours(hours);

        ExtendTo(WindowStart(), e2);

        var slots = TakeSlots(cell, hours);
        if (slots.Count != hours)
            throw new InvalidOperationException(string.Format(StringTable.mF(), hours, slots.Count));

        var result = new RangeResult();

        // The requested time truncated to the hour; amounts are booked only when the run starts
        // exactly here.
        var s2 = new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);

        result.A(slots[0].EffectiveTime == s2);
        // Otherwise nothing is booked and the wait is rounded up to whole milliseconds: a time of
        // 10:15 with a run starting at 12:00 gives 6300000.
        if (!result.A())
        {
            var delta = slots[0].EffectiveTime.Subtract(time);
            result.A((int)Math.Ceiling(delta.TotalMilliseconds));
        }
        else
        {
            foreach (var v in slots) v.AddAmount(g);
        }

        return result;
    }

    public DateTime WindowStart() { return windowStart; }
    private void SetWindowStart(DateTime value)
    {
        windowStart = value;
    }

    public DateTime WindowEnd() { return windowEnd; }
    void SetWindowEnd(DateTime value)
    {
        windowEnd = value;
    }

    public UsageBucket LastSlot() { return Values[Count - 1].Hours()[23]; }
    /// <summary>
    /// Scans the last stored day from hour 23 downward and returns the latest hour that already has
    /// an amount, or null when the ledger is empty or that day has none.
    /// </summary>
    public UsageBucket FirstFreeSlot()
    {
        if (Count == 0)
            return null;

        var m = Values[Count - 1];

        for (int i = m.Hours().Length - 1; i >= 0; i--)
        {
            if (m.Hours()[i].HasAmount)
                return m.Hours()[i];
        }
        return null;
    }

    /// <summary>
    /// Orders by the stored day, which is already reduced to midnight, so the time of day never
    /// splits one date into two keys.
    /// </summary>
    class DayComparer : IComparer<DayBucket>
    {
        public int Compare(DayBucket x, DayBucket y)
        {
            return x.Day().CompareTo(y.Day());
        }
    }
}
