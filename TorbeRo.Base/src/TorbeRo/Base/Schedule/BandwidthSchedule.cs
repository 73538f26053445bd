/*
 * A week-period schedule paired with cloud and local bandwidth limits. When both limits are
 * disabled it produces no schedule settings; otherwise it returns the base class's start and
 * finish triggers. ToString builds a readable summary made of the selected days grouped into runs,
 * the time window, and then each limit or an unlimited text. CreateDefault gives a Monday to
 * Friday, 08:00 to 17:00 window.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorbeRo.Base.Options;

namespace TorbeRo.Base.Schedule
{
  [Serializable, System.Reflection.Obfuscation]
  public class BandwidthSchedule : WeekPeriodSchedule
  {
    public BandwidthSchedule()
    {
      Bandwidth = new Options.Bandwidth();
    }

    public Bandwidth Bandwidth { get; set; }

	public override List<ScheduleSettings> GetScheduleSettings()
	{
		// With neither limit enabled, an empty list is returned, so no trigger times are produced
		// at all.
		if (!Bandwidth.BandwidthLimitEnabled && !Bandwidth.BandwidthLocalLimitEnabled)
			return new List<ScheduleSettings> ();

		return base.GetScheduleSettings ();
	}

    public override string ToString()
    {
      var sb = new StringBuilder();
      var days = new List<DayOfWeek>();
      // Days are visited in enum order, Sunday through Saturday. Selected days collect into a run,
      // which is written out when an unselected day or Saturday ends it. One day prints alone, two
      // as "a, b", and three or more as "first-last". For example Monday to Friday gives one
      // range, while Saturday and Sunday print as Sunday, then Saturday, because runs never wrap
      // from Saturday back to Sunday.
      foreach (DayOfWeek day in Enum.GetValues(typeof (DayOfWeek)))
      {
        if (WeekDays.Contains(day))
          days.Add(day);

        if (days.Count > 0)
        {
          if (!WeekDays.Contains(day) || (day == DayOfWeek.Saturday))
          {
            if (sb.Length > 0)
              sb.Append(", ");

            if (days.Count == 1)
              sb.AppendFormat("{0}", ScheduleSettings.DayOfWeekToString(days[0]));
            else if (days.Count == 2)
              sb.AppendFormat("{0}, {1}", ScheduleSettings.DayOfWeekToString(days[0]),
                              ScheduleSettings.DayOfWeekToString(days[1]));
            else 
              sb.AppendFormat("{0}-{1}", ScheduleSettings.DayOfWeekToString(days[0]),
                              ScheduleSettings.DayOfWeekToString(days[days.Count - 1]));
            days.Clear();
          }
        }
      }

      sb.AppendFormat(" {0}-{1} ", DayStartTime.ToShortTimeString(), DayFinishTime.ToShortTimeString());
      // Each limit is multiplied by 1024 in long arithmetic before byte-size formatting, so a
      // stored 512 is formatted as 524288 bytes.
      sb.AppendFormat(Properties.Resources.strBandwidthScheduleCloudDescription,
                      Bandwidth.BandwidthLimitEnabled
                        ? string.Format(Properties.Resources.strSpeedFromSizeString, CollectionHelper.FormatByteSize(Bandwidth.BandwidthLimit*1024L))
                        : Properties.Resources.strUnlimited);
      
      sb.Append(" ");
      sb.AppendFormat(Properties.Resources.strBandwidthScheduleLocalDescription,
                      Bandwidth.BandwidthLocalLimitEnabled
                        ? string.Format(Properties.Resources.strSpeedFromSizeString,
                                        CollectionHelper.FormatByteSize(Bandwidth.BandwidthLocalLimit*1024L))
                        : Properties.Resources.strUnlimited);
      return sb.ToString();
    }

    public static BandwidthSchedule CreateDefault()
    {
      var bs = new BandwidthSchedule();
      bs.WeekDays.Add(DayOfWeek.Monday);
      bs.WeekDays.Add(DayOfWeek.Tuesday);
      bs.WeekDays.Add(DayOfWeek.Wednesday);
      bs.WeekDays.Add(DayOfWeek.Thursday);
      bs.WeekDays.Add(DayOfWeek.Friday);
      // The times are set through the serialization strings, which ParseExact reads as invariant
      // "HH:mm:ss" and gives today's date; only the time of day is used afterwards.
      bs.DayStartSerialization = "08:00:00";
      bs.DayFinishSerialization = "17:00:00";
      return bs;
    }
  }
}
