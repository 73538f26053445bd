/*
 * Maps each added task to its next execution time and checks the map once a second on a
 * thread-pool timer. Each check fires the tasks whose stored time lies after the previous check
 * and no later than now. It raises one TaskTriggered per task ID, with the lowest Priority value
 * winning, then advances recurring tasks and removes one-shot ones. All map access holds
 * m_ScheduledTaskListLock, a re-entrant monitor, so nested calls such as DeleteTask inside a check
 * work.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TorbeRo.Base.Schedule
{
    public delegate void SchedulerEventHandler(object sender, SchedulerEventArgs args);

    public class TaskScheduler
    {
        public event SchedulerEventHandler TaskTriggered;
        /// <summary>
        /// Returns a copy of the keys, so ClearTasks and OnSyncTimer can change the dictionary
        /// while iterating without an enumeration exception.
        /// </summary>
        public BaseScheduledTask[] Tasks
        {
            get
            {
                lock (m_ScheduledTaskListLock)
                {
                    var list = new BaseScheduledTask[m_ScheduledTaskList.Keys.Count];
                    m_ScheduledTaskList.Keys.CopyTo(list, 0);
                    return list;
                }
            }
        }
        
        public IEnumerable<BaseScheduledTask> GetTasks(string dir, Guid id)
        {
            List<BaseScheduledTask> result = new List<BaseScheduledTask>();
            foreach (BaseScheduledTask task in Tasks)
            {
                if (task.ID == id && String.CompareOrdinal(task.StartFolderName, dir) == 0)
                    result.Add(task);
            }
            return result;
        }

       
        /// <summary>
        /// BaseScheduledTask does not override Equals or GetHashCode, so keys compare by reference
        /// and two objects with one ID are separate entries, which is why OnSyncTimer merges them
        /// by ID.
        /// </summary>
        private readonly Dictionary<BaseScheduledTask, DateTime> m_ScheduledTaskList =
            new Dictionary<BaseScheduledTask, DateTime>();
        private object m_BusyLock = new object();
        private readonly object m_ScheduledTaskListLock = new object();

        public TaskScheduler()
        {
            // Seeding with now means only times after construction can fire. The timer starts at
            // once with a 1000 ms period.
            m_PreviousTime = DateTime.Now;
            //preiodyczne sprawdzenie terminarza
            m_SyncTimer = new Timer(OnSyncTimer, null, 0, 1000);
        }

        public void AddTask(BaseScheduledTask task)
        {
            lock (m_ScheduledTaskListLock)
            {
                task.ScheduleUpdated += task_ScheduleUpdated;
                // A stored time not later than the last check, DateTime.MinValue ("never")
                // included, cannot fire until the schedule is replaced.
                m_ScheduledTaskList[task] = task.GetNextExecutionTime();
                FO.WriteVerbose("Task '{0}' added to scheduler. Next execution time {1}", task, NextExecutionTimeToString(task.GetNextExecutionTime()));
            }
        }

        public void AddTaskRange(IEnumerable<BaseScheduledTask> tasks)
        {
            foreach (BaseScheduledTask task in tasks)
                AddTask(task);
        }
        public bool ContainsTask(BaseScheduledTask task)
        {
            lock (m_ScheduledTaskListLock)
                return m_ScheduledTaskList.ContainsKey(task);
        }


        /// <summary>
        /// Runs on whatever thread replaced the task's Schedule, hence the lock.
        /// </summary>
        void task_ScheduleUpdated(object sender, EventArgs e)
        {
            lock (m_ScheduledTaskListLock)
            {
                BaseScheduledTask task = (BaseScheduledTask)sender;
                m_ScheduledTaskList[task] = task.GetNextExecutionTime();
                FO.WriteVerbose("Task '{0}' updated in scheduler. Next execution time {1}", task, NextExecutionTimeToString(task.GetNextExecutionTime()));
            }
        }

        public void ClearTasks()
        {
            lock (m_ScheduledTaskListLock)
            {
                foreach (BaseScheduledTask task in Tasks)
                {
                    m_ScheduledTaskList.Remove(task);
                    task.ScheduleUpdated -= task_ScheduleUpdated;
                }
                FO.WriteVerbose("All tasks removed from scheduler.");
            }

        }

        public void DeleteTask(BaseScheduledTask task)
        {
            lock (m_ScheduledTaskListLock)
            {
                // Deleting a task that was never added only writes the log line.
                task.ScheduleUpdated -= task_ScheduleUpdated;

                if (m_ScheduledTaskList.ContainsKey(task))
                    m_ScheduledTaskList.Remove(task);
                FO.WriteVerbose("Task '{0}' removed from scheduler.", task);
            }
        }

        private void OnSyncTimer(object obj)
        {
            //nie rob rownoczesnego sprawdzania terminarza
            lock (m_BusyLock)
            {
                // Timer callbacks can overlap when a tick, handlers included, lasts over a second.
                // The overlapping tick returns without touching m_PreviousTime, so the next full
                // tick's window still covers the skipped time.
                if (m_TimerBusy)
                    return;
                m_TimerBusy = true;
            }

            var timeNow = DateTime.Now;

            lock (m_ScheduledTaskListLock)
            {
                var tasksToDelete = new List<BaseScheduledTask>();
                var tasksToExec = new List<BaseScheduledTask>();
                foreach (BaseScheduledTask task in Tasks)
                {
                    //event jest w oknie czasowym <poprzedni; teraz>
                    DateTime timeScheduled = m_ScheduledTaskList[task];
                    // Example: with previous at 10:00:00.2, now at 10:00:01.2 and the task
                    // scheduled for 10:00:01.0, the task fires. On the next tick previous becomes
                    // 10:00:01.2, so it cannot fire twice.
                    if (m_PreviousTime < timeScheduled && timeNow >= timeScheduled)
                    {
                        tasksToExec.Add(task);
                        if (task.RemoveFromSchedulerAfterStart)
                        {
                            tasksToDelete.Add(task);
                            FO.WriteVerbose("Task '{0}' event occurred.", task);
                        }
                        else
                        {
                            //zaktualizuj czas dla zadania powtarzalnego
                            m_ScheduledTaskList[task] = task.GetNextExecutionTime();
                            FO.WriteVerbose("Task '{0}' event occurred. Next execution time {1}", task, NextExecutionTimeToString(m_ScheduledTaskList[task]));
                        }
                    }
                }
                //w kolekcji zadan moga znalezc sie backupy na te sam folder, np w wyniku prgapania UI i a na czas jest za malo stabilne miarejako analizownae
                //dlatego sprawdzenie na starcie czy jakis dziennik jest juz otwarty nie daje 100% rozwiazania problemu
                //dlatego z dwoch backupow o takim samym czasie odpala sie ten o wyzszym priorytecie
                Dictionary<Guid, SchedulerEventArgs> uniqueEventTask = new Dictionary<Guid, SchedulerEventArgs>();
                // A later task with a lower Priority replaces the kept one; otherwise it is
                // skipped, so with equal priorities the first in snapshot order wins. For example,
                // kept priority 2 against new priority 1 fires the new task. Skipped tasks were
                // still advanced or are still deleted.
                foreach (BaseScheduledTask task in tasksToExec)
                {
                    if (uniqueEventTask.ContainsKey(task.ID))
                    {
                        BaseScheduledTask skippedTask;
                        if (uniqueEventTask[task.ID].Task.Priority > task.Priority)
                        {
                            skippedTask = uniqueEventTask[task.ID].Task;
                            uniqueEventTask[task.ID].Task = task;
                        }
                        else
                            skippedTask = task;

                        //zdarza się gdy kopia kilku folderów, harmonogram ma ten sam czas dla wszystkich, a harmonogram backupowy domyślnie jest tylko jeden per pc
                        FO.WriteVerbose("Task '{0}' event skipped. {1} is scheduled for the same time", skippedTask, uniqueEventTask[task.ID].Task);
                    }
                    else
                        uniqueEventTask[task.ID] = new SchedulerEventArgs(task);

                    
                }

                foreach (SchedulerEventArgs args in uniqueEventTask.Values)
                {
                    if (null != TaskTriggered)
                        TaskTriggered(null, args);
                }

                // Deleting after the events lets handlers still find one-shot tasks registered.
                foreach (BaseScheduledTask t in tasksToDelete)
                    DeleteTask(t);
            }

            m_PreviousTime = timeNow;
            m_TimerBusy = false;
        }

        public string NextExecutionTimeToString(DateTime dt)
        {
            if (DateTime.MinValue == dt)
                return "never";

            return dt.ToString();
        }
        
        public void Start()
        {
            FO.WriteVerbose("Task scheduler starting timer");
            // Because m_PreviousTime stays at the last tick before Stop, times that fell due while
            // stopped fire on the first tick.
            m_SyncTimer.Change(0, 1000);
        }

        public void Stop()
        {
            FO.WriteVerbose("Task scheduler stoping timer");
            m_SyncTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Kept in a field so the timer stays referenced, since an unreferenced
        /// System.Threading.Timer can be collected.
        /// </summary>
        private Timer m_SyncTimer;
        private DateTime m_PreviousTime;
        private bool m_TimerBusy;
    }
}
