/*
 * Decides after each failed attempt whether to try again. It counts attempts against a limit of
 * retries plus one, and when any filter accepts the exception it sleeps an exponentially growing
 * delay and returns true. The count lives on the instance, which is why HttpClientBase creates a
 * new policy for each send.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class RetryPolicy
{
    public RetryPolicy(int retries, int delay)
    {
        this.maxAttempts = 1 + retries;
        this.baseDelay = delay;
    }
    public bool ShouldRetry(Exception exception)
    {
        this.attempt++;
        if (this.attempt >= this.maxAttempts)
        {
            return false;
        }
        using (List<RetryFilter>.Enumerator enumerator = this.Filters.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.ShouldRetry(exception))
                {
                    // The delay doubles each attempt: with 400 ms it waits 400, 800 and then 1600
                    // ms, and the fourth failure reaches the limit of four attempts and returns
                    // false without sleeping.
                    int num = (int)Math.Round((double)this.baseDelay * Math.Pow(2.0, (double)(this.attempt - 1)));
                    string text = string.Format(Strings.Messages.lg(), new object[]
                    {
                        num,
                        this.maxAttempts - this.attempt
                    });
                    Logger2.b(text, exception);
                    Thread.Sleep(num);
                    return true;
                }
            }
        }
        return false;
    }
    protected virtual List<RetryFilter> Filters
    {
        get { return RetryPolicy.DefaultFilters; }
    }
    protected static List<RetryFilter> DefaultFilters
    {
        get
        {
            // Returns a new list on every access.
            return new List<RetryFilter>
            {
                new WebErrorFilter(),
                new IOSocketFilter()
            };
        }
    }
    private int attempt;
    private readonly int maxAttempts;
    private readonly int baseDelay;
}
