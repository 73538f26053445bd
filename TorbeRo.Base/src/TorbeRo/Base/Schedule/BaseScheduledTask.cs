/*
 * Describes a task the scheduler can run: a name, an ID, a priority and a ScheduleSettings object
 * that computes when it next runs. Replacing an existing schedule raises ScheduleUpdated, which
 * TaskScheduler uses to recompute the task's stored time.
 */
using System;


namespace TorbeRo.Base.Schedule
{
    public class BaseScheduledTask
    {
        private ScheduleSettings schedule;
        /// <summary>
        /// XmlSerializer writes Name, Schedule and Priority but not the members marked XmlIgnore.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Guid ID { get; private set; }

        public virtual string Name { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public string StartFolderName { get; private set; }
        [System.Xml.Serialization.XmlIgnore]
        public bool RemoveFromSchedulerAfterStart { get; protected set; }

        public BaseScheduledTask()
        {
            this.Priority = 0;
        }

        public ScheduleSettings Schedule
        {
            get { return this.schedule; }
            set
            {
                // The first assignment, as in the constructors, raises nothing, while assigning
                // again raises ScheduleUpdated even if the reference is unchanged.
                if (null != this.schedule)//nie przypisuj takiej samej referencji, bo zepsuje to update ScheduleSettings
                {
                    this.schedule = value; 
                    if (null != this.ScheduleUpdated)
                        this.ScheduleUpdated(this, new EventArgs());
                }
                else
                    this.schedule = value;
            }
        }

        public event EventHandler ScheduleUpdated;

        public BaseScheduledTask(string name, ScheduleSettings schedule):this()
        { 
            this.Name = name;
            this.ID = Guid.NewGuid();
            this.Schedule = schedule;
        }

        public BaseScheduledTask(string startFolderName, Guid id)
            : this()
        { 
            this.ID = id;
            this.StartFolderName = startFolderName;
        }

        public BaseScheduledTask(string startFolder, string name, Guid id, ScheduleSettings sch):this()
        {
            this.Schedule = sch;
            this.ID = id;
            this.Name = name;
            this.StartFolderName = startFolder;
        }

        /// <summary>
        /// Schedule must be set first: the (startFolderName, id) constructor leaves it null, and
        /// these calls would then throw NullReferenceException.
        /// </summary>
        public DateTime GetNextExecutionTime()
        {
            return Schedule.GetNextExecutionTime();
        }

        public DateTime GetNextExecutionTime(DateTime fromTime)
        {
            return Schedule.GetNextExecutionTime(fromTime);
        }

        /// <summary>
        /// When due tasks share an ID, TaskScheduler fires the one with the lower value.
        /// </summary>
        public int Priority { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
