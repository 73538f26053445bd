/*
 * Entry kinds; Regular is 0, the default, and Unknown is the last value, 7.
 */
namespace TorbeRo.Client.FtpClient{
	[System.Reflection.ObfuscationAttribute]
	public enum FileTypes{
		Regular, Directory, SymLink, CharacterDevice, BlockDevice, Socket, Pipe, Unknown
	}
}
