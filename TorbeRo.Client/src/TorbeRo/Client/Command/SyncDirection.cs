/*
 * Sync direction choices; Bidirection is 0, so it is the default value.
 */
using System.Reflection;

namespace TorbeRo.Client.Command {
	[Obfuscation]
	public enum SyncDirection {
		Bidirection = 0,
		RightToLeft = 1,
		LeftToRight = 2
	}
}
