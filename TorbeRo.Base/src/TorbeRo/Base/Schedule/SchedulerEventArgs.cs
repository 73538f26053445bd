/*
 * Carries the task a scheduler tick triggered and reports its recurrence type. It falls back to
 * RecurType.Once when the task or its schedule is null.
 */
using System;

namespace TorbeRo.Base.Schedule
{
    public class SchedulerEventArgs: EventArgs
    {
        public SchedulerEventArgs(BaseScheduledTask task)
        {
            this.Task = task;
        }

        public BaseScheduledTask Task { get; set; }

        public RecurType RecurType
        {
            get
            {
                if (null == this.Task || null == this.Task.Schedule)
                    return RecurType.Once;
                return this.Task.Schedule.RecurType;
            }
        }
    }
}
