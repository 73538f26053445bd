/*
 * Holds an amount added up for one hour offset within a DayBucket. EffectiveTime is the bucket's
 * Day() plus OffsetHours, so offset 5 gives Day() plus five hours. AddAmount only adds and always
 * returns true; HasAmount is true only while the total is positive, so negative additions can make
 * it false again.
 */
using System;
using System.Globalization;

internal class UsageBucket
{
    public int OffsetHours
    {
        get { return _timezone; }
        private set { _timezone = value; }
    } int _timezone;

    public double Amount
    {
        get { return _hours; }
        private set { _hours = value; }
    } double _hours;

    public DayBucket Period
    {
        get { return _parentPeriod; }
        private set { _parentPeriod = value; }
    } DayBucket _parentPeriod;

    public DateTime EffectiveTime
    {
        get { return Period.Day().AddHours(OffsetHours); }
    }

    public UsageBucket(DayBucket parent, int timezone)
    {
        Period = parent;
        OffsetHours = timezone;
        Amount = 0;
    }

    public bool AddAmount(double addHours)
    {
        Amount += addHours;
        return true;
    }

    public bool HasAmount
    {
        get
        {
            return Amount > 0;
        }
    }

    public override string  ToString()
    {
        return EffectiveTime.ToString(CultureInfo.CurrentCulture);
    }
} 
