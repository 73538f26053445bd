/*
 * Retry policy whose delay never grows, because the base multiplier is 1; the first Delay is still
 * zero.
 */
using System;

public class FixedBackoff : ExponentialBackoff {
	public FixedBackoff(int maxAttempts, int delayMilliseconds)
		: base(maxAttempts, TimeSpan.FromMilliseconds(delayMilliseconds), 1d) {
	}

	public override string ToString() {
		return string.Format(Strings.Messages.Ur(), MaxAttempts());
	}
}
