/*
 * Answer values including AllYes, AllNo and Cancel; Yes is 0, the default.
 */
namespace TorbeRo.Client.Command {
	[System.Reflection.Obfuscation]
	public enum UserResponse { Yes, No, AllYes, AllNo, Cancel }
}
