/*
 * Subclass of UserResponseEventArgs that only forwards the response to its base.
 */
using TorbeRo.Client.Command;

public class UserResponseEventArgs2 : UserResponseEventArgs
{
    public UserResponseEventArgs2(UserResponse response) : base(response)
    {
    }
}
