/*
 * Decides from a thrown exception whether the operation should be tried again.
 */
using System;

public interface RetryFilter
{
    bool ShouldRetry(Exception exception);
}
