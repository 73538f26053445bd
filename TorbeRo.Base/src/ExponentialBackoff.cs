/*
 * Holds the retry state behind RequestOptions: the attempts still allowed, the current attempt
 * number and the wait before the next try. CanRetry stays true while attempts remain, Delay is
 * zero until the first Reset, and each Reset spends one attempt and multiplies the delay.
 */
using System;

public class ExponentialBackoff : RequestOptions {
	private TimeSpan delay;
	private readonly double multiplier;
	private bool isFirstAttempt;
	private int maxAttempts;
	private int attempt = 1;
	public ExponentialBackoff(int maxAttempts, TimeSpan delay)
		: this(maxAttempts, delay, 2d) {
	}

	public ExponentialBackoff(int maxAttempts, TimeSpan delay, double multiplier) {
		SetMaxAttempts(maxAttempts);
		this.delay = delay;
		this.multiplier = multiplier;
		isFirstAttempt = true;
	}

	public ExponentialBackoff(int maxAttempts, int delayMilliseconds)
		: this(maxAttempts, TimeSpan.FromMilliseconds(delayMilliseconds)) {
	}

	bool RequestOptions.CanRetry {
		get { return CanRetry(); }
	}

	TimeSpan RequestOptions.Delay {
		get { return Delay(); }
	}

	int RequestOptions.MaxAttempts {
		get { return MaxAttempts(); }
	}

	public int CurrentAttempt() {
		return attempt;
	}

	public bool CanRetry() {
		return MaxAttempts() > 0;
	}
	public int MaxAttempts() {
		return maxAttempts;
	}
	private void SetMaxAttempts(int value) {
		maxAttempts = value;
	}
	public TimeSpan Delay() {
		if (!isFirstAttempt) {
			return delay;
		}
		return TimeSpan.Zero;
	}
	/// <summary>
	/// Example with (3, 100 ms) and the default multiplier of 2: after one Reset, Delay is 200 ms
	/// with 2 attempts left; after three Resets, CanRetry is false.
	/// </summary>
	public void Reset() {
		SetMaxAttempts(checked(MaxAttempts() - 1));
		delay = TimeSpan.FromMilliseconds(delay.TotalMilliseconds * multiplier);
		isFirstAttempt = false;
		attempt++;
	}

	public override string ToString() {
		return string.Format(Strings.Messages.UR(), MaxAttempts());
	}
}
