/*
 * Add is 0 and Remove is 1, so a default value means Add.
 */
namespace TorbeRo.Client.SmartHeaders{
	[System.Reflection.Obfuscation]
	public enum Actions {Add, Remove}
}
