/*
 * Counts failures for one operation and permits a retry only for IOException, WebException or
 * PrematureEndOfStreamException while fewer than attemptCount + 1 failures are recorded;
 * attemptCount 2 allows two retries, and the third failure is final.
 */
using System;
using TorbeRo.Base.Exceptions;

internal class RetryPolicy2
{
	public RetryPolicy2(int attemptCount)
	{
		this.maxAttempts = checked(1 + attemptCount);
	}

	public int RemainingAttempts
	{
		get
		{
			return checked(this.maxAttempts - this.attempts);
		}
	}

	public bool ShouldRetry(Exception lastException)
	{
		this.attempts = checked(this.attempts + 1);
		return this.attempts < this.maxAttempts && (lastException is System.IO.IOException || lastException is System.Net.WebException || lastException is PrematureEndOfStreamException);
	}

	private int attempts;

	private readonly int maxAttempts;
}
