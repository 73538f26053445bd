/*
 * Result of comparing an item; None is 0, so an unset action reads as None.
 */
namespace TorbeRo.Client.Compare {
	[System.Reflection.ObfuscationAttribute]
	public enum CompareAction { None, Equals, NotEquals, LeftToRight, RightToLeft, Delete, Filtered }
}
