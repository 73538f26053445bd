/*
 * Carries a user response, which defaults to No when none is given.
 */
using System;
using TorbeRo.Base.Encryption;
using TorbeRo.Client.Command;

public class UserResponseEventArgs : BaseEventArgs
{
	public UserResponseEventArgs(UserResponse res)
	{
		Response = res;
	}

	public UserResponseEventArgs()
		: this(UserResponse.No)
	{}

	public UserResponse Response { get; set; }
}
