/*
 * Event arguments that carry a ScheduleEntry; GetRecurType reports that entry's recurrence, and
 * falls back to RecurType.Once when the entry or its schedule is null.
 */
using System;
using TorbeRo.Base.Schedule;

public class ScheduleEntryEventArgs : EventArgs
{
    private ScheduleEntry entry;

    public ScheduleEntryEventArgs(ScheduleEntry entry)
    {
        SetEntry(entry);
    }

    public ScheduleEntry GetEntry()
    {
        return entry;
    }

    public void SetEntry(ScheduleEntry value)
    {
        entry = value;
    }

    public RecurType GetRecurType()
    {
        if (GetEntry() == null || GetEntry().GetSchedule() == null)
            return RecurType.Once;
        return GetEntry().GetSchedule().RecurType;
    }
}
