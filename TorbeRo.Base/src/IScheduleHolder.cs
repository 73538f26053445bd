/*
 * Contract for a scheduled item: an on/off flag, schedule settings, pause state and priority.
 */
using TorbeRo.Base.Schedule;

public interface IScheduleHolder
{
    bool Enabled { get; set; }

    ScheduleSettings Config { get; set; }

    bool IsPaused { get; }

    int Priority { get; set; }
}
