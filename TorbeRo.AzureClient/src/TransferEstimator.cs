/*
 * Estimates transfer progress between real updates and paces the next attempt. Start fixes the
 * baseline and starts a once-per-second timer. Each tick, ProcessTimer reads EstimateProgress and
 * TotalBytes under _thisLock and passes them to the handler's ApplyRange. RecordProgress feeds in
 * actual position and total, recomputes the average rate and moves NextAttemptTime forward.
 * TimeUntilNextAttempt reports the remaining wait. Start must run before any other call so the
 * start time and NextAttemptTime are set.
 */
using System;
using System.Threading;
using CancellationToken = CancelToken;

class TransferEstimator
{
    #region Private members

    DateTime _startTime;
    int _timeMs;
    Timer _timer;
    CancellationToken _handler;
    DateTime _lastCalled;
    int _timedOutCounter;
    object _thisLock = new object();

    #endregion

    private long ReportedProgress { get; set; }

    #region .ctor

    public TransferEstimator(CancellationToken handler)
    {
        _handler = handler;
        // A timer built with only a callback has no schedule, so no ticks happen until Start.
        _timer = new Timer(ProcessTimer);
    }

    #endregion

    public void Start(DateTime capacityStart)
    {
        _startTime = capacityStart;
        // The first attempt falls two seconds after start. PendingCount starts at 10 and splits
        // the remaining-time estimate in RecordProgress.
        _timeMs = 2;
        NextAttemptTime = _startTime.AddSeconds(_timeMs);
        PendingCount = 10;
        _timer.Change(1000, 1000);
    }

    public void Stop()
    {
        _timer.Change(-1, -1);
    }

    private void ProcessTimer(object sender)
    {
        // Exceptions are caught because an unhandled one on a timer thread would end the process.
        try
        {
            if (_handler == null)
                return;

            long progressValue;
            long progressMaxValue;
            lock (_thisLock)
            {
                progressValue = EstimateProgress();
                progressMaxValue = TotalBytes;
            }
            _handler.ApplyRange(new ProgressEventArgs(progressValue, progressMaxValue));
        }
        catch (Exception ex)
        {
            Logger.b(Localization.ServiceNames.ap(), ex);
        }
    }

    #region Public methods

    public void RecordProgress(long position, long total)
    {
        lock (_thisLock)
        {
            BytesCompleted = position;
            TotalBytes = total;
            Rate = ComputeRate();
            Logger.a(Localization.ServiceNames.aQ(), Rate);
            LastUpdateTime = DateTime.UtcNow;

            // No measurable rate doubles the extra wait each time: 4, then 8, then 16 seconds
            // after the initial 2. The checked multiply throws OverflowException if doubling runs
            // past int range.
            if (Rate <= 0)
            {
                _timeMs = checked(_timeMs * 2);
                NextAttemptTime = NextAttemptTime.AddSeconds(_timeMs);
            }
            else
            {
                // Example: total 1000, done 200 and rate 40 give 20 seconds. Divided by
                // PendingCount 10 that is 2 seconds, and the 1.05 margin makes it 2.1. Once
                // PendingCount reaches 0, the full remaining time is added.
                double newSeconds = checked(TotalBytes - BytesCompleted) / Rate;
                double waitSeconds = newSeconds;
                if (PendingCount > 0)
                    waitSeconds = newSeconds / PendingCount;
                waitSeconds *= 1.05;
                NextAttemptTime = NextAttemptTime.AddSeconds(waitSeconds);
            }

            TimedOutCounterDecrement();
        }
    }

    public TimeSpan TimeUntilNextAttempt()
    {
        TimeSpan ts = NextAttemptTime - DateTime.UtcNow;
        if (ts.TotalMilliseconds < 0)
            return new TimeSpan(0, 0, 0);
        return ts;
    }

    public double ComputeRate()
    {
        // Zero means no data yet, which sends RecordProgress into the doubling branch.
        if (BytesCompleted == 0)
            return 0;

        // Average since Start, not since the last update. 200 bytes after 5 seconds gives 40.
        double bytesPerSecond = BytesCompleted / (DateTime.UtcNow - _startTime).TotalSeconds;
        return bytesPerSecond;
    }

    /// <summary>
    /// Locking again is allowed when called from ProcessTimer, since C# lock is reentrant on the
    /// same thread.
    /// </summary>
    public long EstimateProgress()
    {
        lock (_thisLock)
        {
            // Extrapolates from the last real report: 200 bytes at rate 40, 3 seconds later, gives
            // 320.
            long progressValue = checked((long) (BytesCompleted + (Rate*(DateTime.UtcNow - LastUpdateTime).TotalSeconds)));

            // The reported value only ever grows, so a lower real report never moves the bar back,
            // and it is capped at TotalBytes.
            if (progressValue > ReportedProgress)
                ReportedProgress = progressValue;

            if (ReportedProgress > TotalBytes)
                ReportedProgress = TotalBytes;

            return ReportedProgress;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Compared against DateTime.UtcNow, so Start's time should be UTC too.
    /// </summary>
    public DateTime NextAttemptTime { get; private set; }

    public DateTime LastUpdateTime
    {
        get { return _lastCalled; }
        private set { _lastCalled = value; }
    }

    public int PendingCount
    {
        get { return _timedOutCounter; }
        private set { _timedOutCounter = value; }
    }

    public long BytesCompleted { get; private set; }

    public long TotalBytes { get; private set; }

    // in bytes per second
    public double Rate { get; private set; }

    #endregion

    private void TimedOutCounterDecrement()
    {
        PendingCount -= 1;

        // Floored at zero so the division in RecordProgress is skipped rather than going negative.
        if (PendingCount < 0)
            PendingCount = 0;
    }
}
