/*
 * Carries a deleted inline policy's name, which IamUser uses to drop that policy from its cache.
 */
using System;

public class NameChangedEventArgs : EventArgs
{
	private string policyName;

	public string GetPolicyName()
	{
		return policyName;
	}

	public NameChangedEventArgs(string policyName)
	{
		this.policyName = policyName;
	}
}
