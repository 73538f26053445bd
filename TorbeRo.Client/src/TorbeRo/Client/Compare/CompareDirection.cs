/*
 * The names match SyncDirection but the values differ: here LeftToRight is 0 and Bidirection is 2.
 */
namespace TorbeRo.Client.Compare {
	[System.Reflection.ObfuscationAttribute]
	public enum CompareDirection { LeftToRight, RightToLeft, Bidirection }
}
