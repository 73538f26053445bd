/*
 * Describes a daily time window on a set of selected weekdays. Start and finish are held as
 * DateTime values, but only their time of day matters; in XML they are stored as invariant
 * "HH:mm:ss" strings through the serialization properties. IsAppliedForDate tests whether a moment
 * falls inside the window, including windows that cross midnight. GetScheduleSettings turns the
 * window into trigger times at its edges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorbeRo.Base.Schedule
{
  [Serializable, System.Reflection.Obfuscation]
  public class WeekPeriodSchedule
  {
    private List<DayOfWeek> m_weekDays = new List<DayOfWeek>();

    public List<DayOfWeek> WeekDays
    {
      get { return m_weekDays; }
      set { m_weekDays = value; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public DateTime DayStartTime { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public DateTime DayFinishTime { get; set; }

    /// <summary>
    /// A round trip keeps whole seconds but drops fractional seconds and the date part.
    /// </summary>
    [System.Xml.Serialization.XmlElement(ElementName = "DayStartTime")]
    public string DayStartSerialization
    {
      get { return DayStartTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture); }
      set { DayStartTime = DateTime.ParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture); }
    }

    [System.Xml.Serialization.XmlElement(ElementName = "DayFinishTime")]
    public string DayFinishSerialization
    {
      get { return DayFinishTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture); }
      set { DayFinishTime = DateTime.ParseExact(value, "HH:mm:ss", CultureInfo.InvariantCulture); }
    }

    public bool IsAppliedForCurrentTime()
    {
      return IsAppliedForDate(DateTime.Now);
    }

    public bool IsAppliedForDate(DateTime date)
    {
      var dow = date.DayOfWeek;
      if (!WeekDays.Contains(dow))
        return false;

      // This compares TimeOfDay only, so the date parts of the two values do not affect whether
      // the window wraps past midnight.
      if (DayFinishTime.TimeOfDay >= DayStartTime.TimeOfDay)
      {
        // For a normal window the start is inclusive and the finish exclusive: 08:00 to 17:00
        // includes 08:00 but not 17:00.
        if (date.TimeOfDay >= DayStartTime.TimeOfDay && date.TimeOfDay < DayFinishTime.TimeOfDay)
          return true;
      }
      else if (date.TimeOfDay < DayFinishTime.TimeOfDay || date.TimeOfDay >= DayStartTime.TimeOfDay)
      {
        // For a window that wraps, such as 22:00 to 06:00, both 23:00 and 05:00 match. The weekday
        // check uses the moment's own day, so 05:00 on a Tuesday counts only if Tuesday is
        // selected, not Monday.
        return true;
      }

      return false;
    }

    public virtual List<ScheduleSettings> GetScheduleSettings()
    {
      var res = new List<ScheduleSettings>();
      // An empty day set, or equal start and finish times, yields no triggers.
      if (WeekDays.Count == 0 || DayFinishTime.TimeOfDay == DayStartTime.TimeOfDay)
        return res;

      // The first setting fires weekly at the start time on the selected days, and the second
      // fires at the finish time on the same days.
      var settings = new ScheduleSettings();
      settings.Enabled = true;
      settings.RecurType = RecurType.Weekly;
      settings.DailyRecurrence = false;
      settings.Hour = DayStartTime.Hour;
      settings.Minutes = DayStartTime.Minute;
      settings.Seconds = DayStartTime.Second;
      settings.WeekDays.Clear();
      settings.WeekDays.AddRange(WeekDays);
      res.Add(settings);

      settings = new ScheduleSettings();
      settings.Enabled = true;
      settings.RecurType = RecurType.Weekly;
      settings.DailyRecurrence = false;
      settings.Hour = DayFinishTime.Hour;
      settings.Minutes = DayFinishTime.Minute;
      settings.Seconds = DayFinishTime.Second;
      settings.WeekDays.Clear();
      settings.WeekDays.AddRange(WeekDays);
      res.Add(settings);

      // When the window crosses midnight, a third trigger is added daily at 00:00, on every day
      // regardless of WeekDays.
      if (DayFinishTime.TimeOfDay < DayStartTime.TimeOfDay)
      {
        settings = new ScheduleSettings();
        settings.Enabled = true;
        settings.RecurType = RecurType.Daily;
        settings.DailyRecurrence = false;
        settings.Hour = 0;
        settings.Minutes = 0;
        settings.Seconds = 0;
        res.Add(settings);
      }

      return res;
    }
  }
}
