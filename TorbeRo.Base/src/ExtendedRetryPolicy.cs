/*
 * Retry policy that uses the default filters plus filters for HTTP 500 and 408 replies; the
 * combined list is built once and shared by every instance.
 */
using System.Collections.Generic;

public class ExtendedRetryPolicy : RetryPolicy
{
    public ExtendedRetryPolicy(int retries, int delay) : base(retries, delay)
    {
    }
    protected override List<RetryFilter> Filters
    {
        get { return ExtendedRetryPolicy.extendedFilters; }
    }
    private static List<RetryFilter> extendedFilters = new List<RetryFilter>(RetryPolicy.DefaultFilters)
    {
        new ServerErrorFilter(),
        new TimeoutFilter()
    };
}
