/*
 * A generic state-change handler whose constraint limits T to EventArgs types.
 */
using System;

namespace TorbeRo.Client.Command {
	[System.Reflection.Obfuscation]
	public delegate void CommandStateChangedDelegate<T>(object sender, T ea) where T : System.EventArgs;
}
