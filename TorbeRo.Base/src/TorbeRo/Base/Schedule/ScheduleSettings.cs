/*
 * Holds a serializable schedule definition and computes from it the next time a job should run.
 * GetNextExecutionTime switches on RecurType. For the calendar types it first picks the day, then
 * asks GetNextDayStartTime for a time within that day: either the single Hour:Minutes:Seconds
 * moment or a slot in the daily recurrence window. DateTime.MinValue means "no time found", both
 * between the helpers and for callers. The class also compares two settings field by field for the
 * active type and builds a localized description from the Resources strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using TorbeRo.Base.Properties;

namespace TorbeRo.Base.Schedule
{
    /// <summary>
    /// Mutable settings object. The constructor sets the values a new schedule starts with.
    /// </summary>
    [Serializable, Obfuscation]
    public class ScheduleSettings : IComparable<ScheduleSettings>
    {
        /// <summary>
        /// Defaults: enabled, one-off, never stopping, no week days, and a daily window from 00:00
        /// to 23:59 stepped every 120 minutes once DailyRecurrence is switched on.
        /// </summary>
        public ScheduleSettings()
        {
            Enabled = true;
            RecurType = RecurType.Once;
            StopAfter = TimeSpan.MaxValue;
            WeekDays = new List<DayOfWeek>();
            DailyRecurrence = false;
            DailyRecurrencePeriod = 120;
            DailyFromHour = 0;
            DailyFromMinutes = 0;
            DailyTillHour = 23;
            DailyTillMinutes = 59;
        }

        public bool Enabled { get; set; }
        public RecurType RecurType { get; set; }
        public DateTime OnceDate { get; set; }

        public bool DailyRecurrence { get; set; }
        /// <summary>
        /// Step between slots in the daily window, in minutes. Zero makes the window helpers throw.
        /// </summary>
        public int DailyRecurrencePeriod { get; set; }
        public int DailyFromHour { get; set; }
        public int DailyFromMinutes { get; set; }
        public int DailyTillHour { get; set; }
        public int DailyTillMinutes { get; set; }
        
        /// <summary>
        /// For the calendar types these give the time of day. For Periodically they give the length
        /// of the period.
        /// </summary>
        public int Hour { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public List<DayOfWeek> WeekDays { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public WeekNumber WeekNumber { get; set; }
        public int DayOfMonth { get; set; }
        [XmlIgnore]
        public TimeSpan StopAfter { get; set; }
        /// <summary>
        /// StopAfter is kept out of the XML and carried by this tick count instead. Setting the
        /// count rebuilds the TimeSpan, so the two always agree.
        /// </summary>
        [XmlElement("StopAfterTicks")]
        public long StopAfterTicks
        {
            get { return StopAfter.Ticks; }
            set { StopAfter = new TimeSpan(value); }
        }
        

        /// <summary>
        /// Midnight of the given date, keeping its Kind.
        /// </summary>
        private DateTime GetDayBegining(DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, date.Kind);
        }

        /// <summary>
        /// Next startTime from now
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="finishTime"></param>
        /// <param name="fromTime"></param>
        /// <returns>DateTime.MinValue when no suitable DateTime found</returns>
        private DateTime FindNextStartDateInPeriod(DateTime startTime, DateTime finishTime, DateTime fromTime)
        {
            // Without this check a zero step would never advance startTime, and the loop below
            // would not end.
            if (DailyRecurrencePeriod == 0)
                throw new Exception("Daily DailyRecurrencePeriod is zero!");

            // Walks from startTime in steps of the period and returns the first slot at or after
            // fromTime; finishTime itself is never returned. Example: for a window of 08:00–12:00,
            // a period of 120 and a fromTime of 09:30, the result is 10:00. A fromTime of 12:30
            // gives MinValue.
            while (startTime < finishTime)
            {
                if (fromTime <= startTime)
                    return startTime;

                startTime = startTime.AddMinutes(DailyRecurrencePeriod);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the next start on fromTime's date that is at or after fromTime, or MinValue if
        /// the day has none left. Callers move to a later day themselves.
        /// </summary>
        private DateTime GetNextDayStartTime(DateTime fromTime)
        {
            if (DailyRecurrence)
            {
                if (DailyRecurrencePeriod == 0)
                    throw new Exception("Daily DailyRecurrencePeriod is zero!");

                // Both ends of the window are built on fromTime's date from the Daily* fields,
                // with seconds set to zero.
                var fromDateTime = new DateTime(fromTime.Year, fromTime.Month, fromTime.Day, DailyFromHour, DailyFromMinutes, 0);
                var tillDateTime = new DateTime(fromTime.Year, fromTime.Month, fromTime.Day, DailyTillHour, DailyTillMinutes, 0);
                // A window whose start is before its end lies within one day.
                if (fromDateTime < tillDateTime)
                {
                    return FindNextStartDateInPeriod(fromDateTime, tillDateTime, fromTime);
                }
                // Otherwise the window wraps past midnight. First, slots begun yesterday evening
                // are tried up to today's end time; then slots starting this evening are tried up
                // to the next midnight. Example: window 22:00–02:00, period 60, fromTime 01:15.
                // The first run gives 22:00, 23:00, 00:00 and 01:00, all before 01:15, and 02:00
                // is not before the end. So the second run returns 22:00 today.
                var yesterdayFromDateTime = new DateTime(fromTime.Year, fromTime.Month, fromTime.Day, DailyFromHour, DailyFromMinutes, 0);
                yesterdayFromDateTime = yesterdayFromDateTime.AddDays(-1);

                var today = FindNextStartDateInPeriod(yesterdayFromDateTime, tillDateTime, fromTime);
                if (today != DateTime.MinValue)
                    return today;

                DateTime tomorrowTill = new DateTime(fromTime.Year, fromTime.Month, fromTime.Day);
                tomorrowTill = tomorrowTill.AddDays(1);
                return FindNextStartDateInPeriod(fromDateTime, tomorrowTill, fromTime);
            }

            // Without daily recurrence, the single daily moment counts only if it has not passed;
            // at exactly that moment it is still returned.
            DateTime todayStart = new DateTime(fromTime.Year, fromTime.Month, fromTime.Day, Hour, Minutes, Seconds, fromTime.Kind);
            if (fromTime <= todayStart)
            {
                return todayStart;
            }

            return DateTime.MinValue;
        }

        public DateTime GetNextExecutionTime()
        {
            // Starting one second ahead keeps the current moment itself from being returned as the
            // next run.
            return GetNextExecutionTime(DateTime.Now.AddSeconds(1));
        }

        private int GetNextWeekDay(DateTime fromTime)
        {
            // Offsets 1 to 7 skip today but include the same weekday next week, so a list holding
            // only today's weekday gives 7. An empty list throws, which the Weekly branch checks
            // for before calling.
            for (int i = 1; i <= 7; i++)
            {
                var df = fromTime.AddDays(i).DayOfWeek;
                if (WeekDays.Contains(df))
                {
                    return i;
                }
            }

            throw new Exception("WeekDays doesn't contain any days");
        }

        /// <summary>
        /// Gets next execution time from specified point
        /// </summary>
        /// <param name="fromTime"></param>
        /// <returns>Retursn DateTime.MinValue if there is not execution time</returns>
        public DateTime GetNextExecutionTime(DateTime fromTime)
        {
            if (!Enabled)
            {
                // returns DateTime.MinValue if Schedule is disabled
                return DateTime.MinValue;
            }

            
            switch (RecurType)
            {

                case RecurType.Once:
                    if (OnceDate < fromTime)
                    {
                        // returns DateTime.MinValue if OnceDate has already passed
                        return DateTime.MinValue;
                    }

                    // OnceDate is returned even when it equals fromTime exactly.
                    return OnceDate;

                case RecurType.Daily:
                    // Tiday first
                    var todayStart = GetNextDayStartTime(fromTime);
                    // When today's time or window is used up, the search restarts from tomorrow's
                    // midnight. Every daily moment and window start is at or after midnight, so
                    // this second call returns that day's first slot.
                    if (todayStart != DateTime.MinValue)
                        return todayStart;

                    return GetNextDayStartTime(GetDayBegining(fromTime.AddDays(1)));
                    
                case RecurType.Weekly:
                    // Today is tried only when its weekday is listed. Otherwise, or when today's
                    // time has passed, the next listed day is searched from its midnight.
                    if (WeekDays.Contains(fromTime.DayOfWeek))
                    {
                        // Tiday first
                        var tooday = GetNextDayStartTime(fromTime);
                        if (tooday != DateTime.MinValue)
                            return tooday;
                    }

                    if (WeekDays.Count == 0)
                        return DateTime.MinValue;

                    return GetNextDayStartTime(GetDayBegining(fromTime.AddDays(GetNextWeekDay(fromTime))));

                case RecurType.Monthly:

                    // Midnight of the chosen weekday in the chosen week of the current month.
                    var nextMonthDay = GetNumberedWeekDayForCurrentMonth(fromTime.Year, fromTime.Month, WeekNumber, DayOfWeek);
                    // fromTime falls on that day, so today's remaining time is tried first. If
                    // none is left, the search moves on to next month.
                    if (nextMonthDay <= fromTime && nextMonthDay.AddDays(1) > fromTime)
                    {
                        // Tiday first
                        var tooday = GetNextDayStartTime(fromTime);
                        if (tooday != DateTime.MinValue)
                            return tooday;
                    } 
                    else if (nextMonthDay > fromTime)
                    {
                        return GetNextDayStartTime(nextMonthDay);
                    }

                    // next month
                    nextMonthDay = GetNumberedWeekDayForCurrentMonth(fromTime.Month == 12 ? fromTime.Year + 1 : fromTime.Year,
                                                                     fromTime.Month == 12 ? 1 : fromTime.Month + 1, WeekNumber, DayOfWeek);
                    // December rolls over to January of the next year.
                    return GetNextDayStartTime(nextMonthDay);

                case RecurType.Periodically:
                    // Periodic runs are anchored at OnceDate. Before the anchor, OnceDate itself
                    // is the next run.
                    if (fromTime <= OnceDate)
                    {
                        return OnceDate;
                    }

                    // The period is Hour:Minutes:Seconds as a length, not a time of day.
                    var period = new TimeSpan(Hour, Minutes, Seconds);

                    var timeStamp = OnceDate;
                    // Whole periods since the anchor are skipped by arithmetic, and the loop then
                    // adds at most one more. Example: anchor 08:00, period 0:45:00 (2700 s),
                    // fromTime 10:00. 7200 s have elapsed and floor(7200 / 2700) = 2, giving 08:00
                    // + 5400 s = 09:30. That is before 10:00, so one step gives 10:15.
                    var periodSeconds = Math.Floor((fromTime - timeStamp).TotalSeconds);
                    var periodTicks = period.TotalSeconds;
                    // With a zero period the loop below would never advance, so this case is
                    // logged and treated as having no next run.
                    if (periodTicks == 0)
                    {
                        Logger2.TraceError("Period schedule is not specified.");
                        return DateTime.MinValue;
                    }
                    var elementsCount = Math.Floor(periodSeconds / periodTicks);

                    var adder = elementsCount * periodTicks;
                    timeStamp = timeStamp.AddSeconds(adder);
                    // next execution
                    while (timeStamp < fromTime)
                        timeStamp = timeStamp.Add(period);

                    return timeStamp;

                case RecurType.DayOfMonth:
                    switch (DayOfMonth)
                    {
                        case 29://29th, 30th and 31s
                        case 30:
                        case 31:
                        {
                            // Days 29–31 do not exist in every month. If the day is still ahead
                            // this month but the month is too short, the same day of the next
                            // month is used. Example: DayOfMonth 30 and fromTime 10 February give
                            // 30 March.
                            if (fromTime.Day < DayOfMonth)
                            {
                                DateTime thisMonthDay;
                                //if in this month there is no planned day(i.e february hasn't 30th day) - change day
                                if (DateTime.DaysInMonth(fromTime.Year, fromTime.Month)<DayOfMonth)
                                    thisMonthDay = new DateTime(fromTime.Year, fromTime.Month + 1, DayOfMonth, 0, 0, 0, fromTime.Kind);
                                else
                                    thisMonthDay = new DateTime(fromTime.Year, fromTime.Month, DayOfMonth, 0, 0, 0, fromTime.Kind);
                                return GetNextDayStartTime(thisMonthDay);
                            }
                            
                            else if (fromTime.Day == DayOfMonth)
                            {
                                var tooday = GetNextDayStartTime(fromTime);
                                if (tooday != DateTime.MinValue)
                                    return tooday;
                            }
                            //if we don't know what day will be in next month, after 29/30 will be first
                            if (fromTime.Month == 12 || fromTime.Month == 7)
                            {
                                // The day has passed, or today's time is used up. July and
                                // December are followed by 31-day months, so the same day one
                                // month on always exists.
                                return GetNextDayStartTime(new DateTime(fromTime.Year, fromTime.Month, DayOfMonth, 0, 0, 0, fromTime.Kind).AddMonths(1));
                            }
                            //else if next month hasn't day also - skip this month
                            else if (DateTime.DaysInMonth(fromTime.Year, fromTime.Month + 1) >= DayOfMonth)
                            {
                                // For other months the next month is used if it is long enough and
                                // skipped if not. Example: DayOfMonth 31 and fromTime 31 March:
                                // April has 30 days, so the result is 31 May.
                                return GetNextDayStartTime(new DateTime(fromTime.Year, fromTime.Month + 1, DayOfMonth, 0, 0, 0, fromTime.Kind));
                            }
                            else
                            {
                                return GetNextDayStartTime(new DateTime(fromTime.Year, fromTime.Month + 2, DayOfMonth, 0, 0, 0, fromTime.Kind));
                            }
                            
                        }
                        default:
                        {
                            // For other values the day is built directly in the current month. On
                            // that day today's remaining time is tried; before it, the day's
                            // midnight is searched.
                            var thisMonthDay = new DateTime(fromTime.Year, fromTime.Month, DayOfMonth, 0, 0, 0, fromTime.Kind);
                            if (thisMonthDay <= fromTime && thisMonthDay.AddDays(1) > fromTime)
                            {
                                var tooday = GetNextDayStartTime(fromTime);
                                if (tooday != DateTime.MinValue)
                                    return tooday;
                            }
                            else if (thisMonthDay > fromTime)
                            {
                                return GetNextDayStartTime(thisMonthDay);
                            }

                            // go to the next month
                            if (fromTime > thisMonthDay)
                                thisMonthDay = thisMonthDay.AddMonths(1);

                            // When fromTime is after the day's midnight, the same day of the next
                            // month is searched instead.
                            return GetNextDayStartTime(thisMonthDay);
                        }
                    }
                case RecurType.Instantly:
                    // Instantly schedules have no timed next run.
                    return DateTime.MinValue;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Compares only the time of day: hour first, then minute, second and millisecond. The date
        /// part is ignored.
        /// </summary>
        private static int CompareTimeOnly(DateTime dt1, DateTime dt2)
        {
            if (dt1.Hour > dt2.Hour) return 1;
            if (dt1.Hour < dt2.Hour) return -1;
            if (dt1.Minute > dt2.Minute) return 1;
            if (dt1.Minute < dt2.Minute) return -1;
            if (dt1.Second > dt2.Second) return 1;
            if (dt1.Second < dt2.Second) return -1;
            if (dt1.Millisecond > dt2.Millisecond) return 1;
            if (dt1.Millisecond < dt2.Millisecond) return -1;
            return 0;
        }

        /// <summary>
        /// Same order as the overload above, but to whole seconds and against a time given as
        /// separate parts.
        /// </summary>
        private static int CompareTimeOnly(DateTime dt1, int hour2, int minute2, int second2)
        {
            if (dt1.Hour > hour2) return 1;
            if (dt1.Hour < hour2) return -1;
            if (dt1.Minute > minute2) return 1;
            if (dt1.Minute < minute2) return -1;
            if (dt1.Second > second2) return 1;
            if (dt1.Second < second2) return -1;
            return 0;
        }

        

        /// <summary>
        /// Returns midnight of the numbered weekday in the month. i is the distance from the 1st
        /// forward to the first such weekday, and j the distance from the last such weekday forward
        /// to the month's end, both 0–6. Example: in a 31-day month starting on Wednesday, looking
        /// for Monday, i = 1 - 3 + 7 = 5, so the first Monday is the 6th. The month ends on Friday,
        /// so j = 5 - 1 = 4: Last is the 27th and Penultimate the 20th.
        /// </summary>
        private static DateTime GetNumberedWeekDayForCurrentMonth(int year, int month, WeekNumber weekNumber, DayOfWeek dayOfWeek)
        {   
            DateTime dt = new DateTime(year, month, 1);
            DateTime endOfMonthDt = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            
            int i = (int)dayOfWeek - (int)dt.DayOfWeek;
            if (i < 0) i += 7;
            int j = (int)endOfMonthDt.DayOfWeek - (int)dayOfWeek;
            if (j<0) j += 7;
            // A WeekNumber not handled below leaves this at DateTime.MinValue.
            DateTime date = new DateTime();

            switch (weekNumber)
            {
                case WeekNumber.First:
                    date = new DateTime(year, month, 1 + i);
                    break;
                case WeekNumber.Second:
                    date = new DateTime(year, month, 1 + i + 7);
                    break;
                case WeekNumber.Third:
                    date = new DateTime(year, month, 1 + i + 14);
                    break;
                case WeekNumber.Fourth:
                    date = new DateTime(year, month, 1 + i + 21);
                    break;

                case WeekNumber.Penultimate:
                    date = new DateTime(year, month, endOfMonthDt.Day - (j + 7));
                    break;
                case WeekNumber.Last:
                    date = new DateTime(year, month, endOfMonthDt.Day - j);
                    break;
            }

            return date;
        }
        
        /// <summary>
        /// Serves as a match test. 0 means every field compared for this RecurType is equal, and a
        /// mismatch in any field but the last one compared returns -1, whichever side is larger.
        /// Once compares only OnceDate, and Instantly always matches. Periodically returns after
        /// the period fields, without looking at StopAfter or the daily window.
        /// </summary>
        public int CompareTo(ScheduleSettings other)
        {
            if (Enabled != other.Enabled)
                return -1;

            if (RecurType != other.RecurType)
                return -1;

            switch (RecurType)
            {
                case RecurType.Once:
                    {
                        var time = OnceDate;
                        return time.CompareTo(other.OnceDate);
                    }
                case RecurType.Instantly:
                    {
                        return 0;
                    }
                case RecurType.Weekly:
                    {
                        // SequenceEqual depends on order, so the same days listed in another order
                        // count as different.
                        if (!WeekDays.SequenceEqual(other.WeekDays))
                            return -1;
                    }
                    break;
                case RecurType.Monthly:
                    {
                        if (WeekNumber.CompareTo(other.WeekNumber) != 0)
                            return -1;

                        if (DayOfWeek.CompareTo(other.DayOfWeek) != 0)
                            return -1;
                    }
                    break;
                    
                case RecurType.Periodically:
                    {
                        if (OnceDate.CompareTo(other.OnceDate) != 0)
                            return -1;

                        if (Hour != other.Hour)
                            return -1;

                        if (Minutes != other.Minutes)
                            return -1;

                        var secs = Seconds;
                        return secs.CompareTo(other.Seconds);
                    }
                case RecurType.DayOfMonth:
                {
                    var day = DayOfMonth;
                    if (day.CompareTo(other.DayOfMonth) != 0)
                        return -1;
                }
                    break;
            }

           
            // Reached by Daily, Weekly, Monthly and DayOfMonth, which break out of the switch.
            if (StopAfter != other.StopAfter)
                return -1;

            if (DailyRecurrence != other.DailyRecurrence)
                return -1;

            // With a daily window, the single Hour:Minutes:Seconds moment is not compared.
            if (DailyRecurrence)
            {
                if (DailyFromHour != other.DailyFromHour)
                    return -1;

                if (DailyFromMinutes != other.DailyFromMinutes)
                    return -1;

                if (DailyTillHour != other.DailyTillHour)
                    return -1;

                if (DailyTillMinutes != other.DailyTillMinutes)
                    return -1;

                var periodRecurrence = DailyRecurrencePeriod;
                return periodRecurrence.CompareTo(other.DailyRecurrencePeriod);
            }

            if (Hour != other.Hour)
                return -1;

            if (Minutes != other.Minutes)
                return -1;

            return Seconds.CompareTo(other.Seconds);
        }

        /// <summary>
        /// Builds the description from the Resources strings: the type-specific part first, then
        /// either the recurrence step and window or the single time of day.
        /// </summary>
        public override string ToString()
        {
            if (!Enabled)
                return Properties.Resources.strNotScheduled;

            string scheduleDetail = string.Empty;
            switch (RecurType)
            {
                // Once returns here, so no time suffix is added.
                case RecurType.Once:
                    return string.Format(Resources.strScheduledOnce, OnceDate.ToLongDateString(), OnceDate.ToShortTimeString());
                case RecurType.Daily:
                    scheduleDetail = string.Format(Resources.strScheduledDaily);
                    break;
                case RecurType.Weekly:
                    scheduleDetail = string.Format(Resources.strScheduledWeekly, WeekDaysToString());
                    break;

                case RecurType.Monthly:
                    scheduleDetail = string.Format(Resources.strScheduledMonthly, WeekNumberToString(WeekNumber), DayOfWeekToString(DayOfWeek));
                    break;

                case RecurType.DayOfMonth:
                    scheduleDetail = string.Format(Resources.strScheduledDayOfMonth, DayOfMonth);
                    break;

                case RecurType.Periodically:
                    {
                        // Seconds are left out. Minutes over 59 carry into hours, and hours into
                        // days. Example: Hour 25 and Minutes 90 become 26 h 30 min, shown as 1
                        // day, 2 h, 30 min. If all three are zero, the description stays empty.
                        var totalHours = Hour;
                        var totalMinutes = Minutes;

                        if (totalMinutes >= 60)
                        {
                            totalHours += totalMinutes/60;
                            totalMinutes = totalMinutes%60;
                        }

                        var totalDays = totalHours/24;
                        
                        // 24h = >1day
                        totalHours = totalHours%24;

                        if (totalDays > 0 || totalHours > 0 || totalMinutes > 0)
                            scheduleDetail = string.Format(Resources.strScheduledPeriodically,
                                (totalDays > 0) ? string.Format(Resources.strScheduledPeriodicallyDays + " ", totalDays) : string.Empty,
                                (totalHours > 0) ? string.Format(Resources.strScheduledPeriodicallyHours + " ", totalHours) : string.Empty,
                                (totalMinutes > 0) ? string.Format(Resources.strScheduledPeriodicallyMinutes, totalMinutes) : string.Empty).Trim();

                        
                        break;
                    }
                case RecurType.Instantly:
                    {
                        scheduleDetail = Resources.strScheduledInstantly;
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (DailyRecurrence)
            {
                // Whole hours are shown as an hourly step, for example 120 minutes as every 2
                // hours. Other steps are shown in minutes.
                if (DailyRecurrencePeriod % 60 == 0)
                {
                   scheduleDetail += string.Format(Resources.strScheduledEveryHour, DailyRecurrencePeriod / 60);
                }
                else
                {
                     scheduleDetail +=  string.Format(Resources.strScheduledEveryMinute, DailyRecurrencePeriod);
                }

                // Today's date only serves to build DateTime values that ToShortTimeString can
                // format.
                scheduleDetail += string.Format(Resources.strScheduledBetween,
                    (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DailyFromHour, DailyFromMinutes, 0)).ToShortTimeString(),
                    (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DailyTillHour, DailyTillMinutes, 0)).ToShortTimeString());
            }
            else if(RecurType != RecurType.Instantly && RecurType != RecurType.Periodically)
            {
                // Only the hour and minute are shown; seconds are dropped.
                scheduleDetail += string.Format(Resources.strScheduledAt, (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, Hour, Minutes, 0)).ToShortTimeString());
            }
            return scheduleDetail;
        }

        /// <summary>
        /// Joins the enum names with ", ", not the localized day names from DayOfWeekToString.
        /// </summary>
        private string WeekDaysToString()
        {
            StringBuilder result = new StringBuilder();
            foreach (var wd in WeekDays)
            {
                if (result.Length != 0)
                    result.Append(", ");

                result.Append(wd);
            }
            return result.ToString();
        }

        /// <summary>
        /// Values not listed give an empty string.
        /// </summary>
        public static string DayOfWeekToString(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return Resources.strSunday;
                case DayOfWeek.Monday:
                    return Resources.strMonday;
                case DayOfWeek.Tuesday:
                    return Resources.strTuesday;
                case DayOfWeek.Wednesday:
                    return Resources.strWednesday;
                case DayOfWeek.Thursday:
                    return Resources.strThursday;
                case DayOfWeek.Friday:
                    return Resources.strFriday;
                case DayOfWeek.Saturday:
                    return Resources.strSaturday;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Values not listed give an empty string.
        /// </summary>
        public static string WeekNumberToString(WeekNumber weekNumber)
        {
            switch (weekNumber)
            {
                case WeekNumber.First:
                    return Resources.strWeekNumberFirst;
                case WeekNumber.Second:
                    return Resources.strWeekNumberSecond;
                case WeekNumber.Third:
                    return Resources.strWeekNumberThird;
                case WeekNumber.Fourth:
                    return Resources.strWeekNumberFourth;
                case WeekNumber.Penultimate:
                    return Resources.strWeekNumberPenultimate;
                case WeekNumber.Last:
                    return Resources.strWeekNumberLast;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the WeekDays list with the
        /// original, and a change to the list shows in both.
        /// </summary>
        public ScheduleSettings Clone()
        {
            return (ScheduleSettings) MemberwiseClone();
        }
    }
}
