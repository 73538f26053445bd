namespace TorbeRo.Client {
	/// <summary>
	/// Chooses how a search pattern is read. NotSpecified is 0, so an unset field gets that value.
	/// </summary>
	[System.Reflection.Obfuscation]
	public enum SearchType {NotSpecified, WildcardSymbol, RegularExpression}
}
