/*
 * A named schedule entry that holds a ScheduleSettings, an Id, a Category and a sort order. It
 * raises a changed event when an existing schedule is replaced. The next-run queries pass straight
 * through to the held settings, so a schedule must be set before they are called. Id, Category and
 * IsActive are left out of XML serialization.
 */
using System;
using System.Xml.Serialization;
using TorbeRo.Base.Schedule;

public class ScheduleEntry
{
    private ScheduleSettings schedule;
    private EventHandler changed;
    private string name;
    private int sortOrder;

    public virtual string GetName()
    {
        return name;
    }

    public virtual void SetName(string value)
    {
        name = value;
    }

    [XmlIgnore]
    public Guid Id { get; private set; }

    [XmlIgnore]
    public String Category { get; private set; }

    public ScheduleSettings GetSchedule()
    {
        return schedule;
    }

    public void SetSchedule(ScheduleSettings value)
    {
        // The first assignment, while the field is still null, raises no event; only replacing an
        // existing schedule notifies changed handlers.
        if (schedule == null)
        {
            schedule = value;
            return;
        }

        schedule = value;
        if (changed != null)
            changed(this, new EventArgs());
    }

    [XmlIgnore]
    public bool IsActive { get; protected set; }

    public ScheduleEntry()
    {
        SetSortOrder(0);
    }

    public void AddChanged(EventHandler handler)
    {
        // Adds the handler without a lock: it combines the handler into a snapshot of the delegate
        // and retries the compare-exchange until no other thread has swapped the delegate in
        // between.
        EventHandler eventHandler = changed;
        EventHandler comparand;
        do
        {
            comparand = eventHandler;
            EventHandler value = (EventHandler) Delegate.Combine(comparand, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref changed, value, comparand);
        } while (eventHandler != comparand);
    }

    public void RemoveChanged(EventHandler handler)
    {
        EventHandler eventHandler = changed;
        EventHandler comparand;
        do
        {
            comparand = eventHandler;
            // Uses the same retry loop as AddChanged, with Delegate.Remove in place of
            // Delegate.Combine.
            EventHandler value = (EventHandler) Delegate.Remove(comparand, handler);
            eventHandler = System.Threading.Interlocked.CompareExchange(ref changed, value, comparand);
        } while (eventHandler != comparand);
    }

    public ScheduleEntry(String name, ScheduleSettings schedule)
        : this()
    {
        SetName(name);
        // A new Guid is made on each call, so entries built this way always get a fresh identity,
        // and their Category stays null.
        Id = Guid.NewGuid();
        SetSchedule(schedule);
    }

    public ScheduleEntry(String category, Guid id)
        : this()
    {
        Id = id;
        Category = category;
    }

    public ScheduleEntry(String category, String name, Guid id, ScheduleSettings schedule)
        : this()
    {
        SetSchedule(schedule);
        Id = id;
        SetName(name);
        Category = category;
    }

    public DateTime GetNextRunFromNow()
    {
        // The result comes entirely from the held settings; the entry's own sort order and
        // IsActive play no part in it.
        return GetSchedule().GetNextExecutionTime();
    }

    public DateTime GetNextRunAfter(DateTime now)
    {
        return GetSchedule().GetNextExecutionTime(now);
    }

    public int GetSortOrder()
    {
        return sortOrder;
    }

    public void SetSortOrder(int value)
    {
        sortOrder = value;
    }

    public override string ToString()
    {
        return GetName();
    }
}
