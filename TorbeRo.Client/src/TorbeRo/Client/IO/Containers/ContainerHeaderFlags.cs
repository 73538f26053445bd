/*
 * Bits in a uint: Crc|DataEncrypted gives 5, and None means no bit is set.
 */
using System;

namespace TorbeRo.Client.IO.Containers {
	[Flags]
	[System.Reflection.Obfuscation]
	public enum ContainerHeaderFlags : uint { None = 0, Crc = 1, DataCompressed = 2, DataEncrypted = 4 };
}
