/*
 * Carries one page of a user's inline policies to PolicyListChanged listeners, with a flag saying
 * whether more pages follow.
 */
using System;
using System.Collections.Generic;

public class PolicyListChangedEventArgs : EventArgs
{
	private IList<PolicyEntity> policies;
	private bool isTruncated;

	public IList<PolicyEntity> GetPolicies()
	{
		return policies;
	}

	public bool GetIsTruncated()
	{
		return isTruncated;
	}

	public PolicyListChangedEventArgs(IList<PolicyEntity> policies, bool isTruncated)
	{
		this.isTruncated = isTruncated;
		this.policies = policies;
	}
}
