/*
 * Header sources; OriginalFile is 0 and the default, and EditHeadersManually is 6.
 */
namespace TorbeRo.Client.SmartHeaders{
	[System.Reflection.Obfuscation]
	public enum Sources { OriginalFile, TargetFile, SetHeadersManuallyOnCopyMove, FinalPreparation, PreventFromEditing, PreserveValueOnTarget, EditHeadersManually}
}
