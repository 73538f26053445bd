/*
 * Three-state existence value; Unknown is 0, so an unset field reads as Unknown.
 */
namespace TorbeRo.Client.Command.Parameters {
	[System.Reflection.Obfuscation]
	public enum ExistState { Unknown, Exists, NotExists }
}
