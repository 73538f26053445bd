/*
 * Wraps an Operation so that each Dispose call, such as the end of a using block, invokes it.
 */
using System;
using TorbeRo.Base;

public class DisposeAction : IDisposable {
	private readonly Operation action;
	public DisposeAction(Operation action) {
		this.action = action;
	}

	public void Dispose() {
		action.Invoke();
	}
}
