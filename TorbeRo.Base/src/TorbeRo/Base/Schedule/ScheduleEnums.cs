/*
 * Enums for schedule settings: units of a date interval, kinds of recurrence and which week of a
 * month.
 */
using System.Reflection;

namespace TorbeRo.Base.Schedule
{
    [Obfuscation]
    public enum DateInterval
    {
        /// <summary>
        /// Values follow the members' alphabetical order, not unit size, so Second (5) comes after
        /// Quarter (4) and Year is 6.
        /// </summary>
        Day = 0,
        Hour = 1,
        Minute = 2,
        Month = 3,
        Quarter = 4,
        Second = 5,
        Year = 6
    }

    [Obfuscation]
    public enum RecurType
    {
        Once = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        DayOfMonth = 4,
        Instantly = 5,
        Periodically = 6
    }

    [Obfuscation]
    public enum WeekNumber
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Penultimate = 4,
        Last = 5
    }
}
