namespace TorbeRo.Client {
	/// <summary>
	/// Chooses how a search pattern is read. NotSpecified is 0, so an unset field gets that value.
	/// The members after RegularExpression are the listing scopes the storage clients list with
	/// (a prefixed subset, the whole tree, excluded names, a whole bucket, all versions).
	/// </summary>
	[System.Reflection.Obfuscation]
	public enum SearchType {NotSpecified, WildcardSymbol, RegularExpression, PrefixedSubSet, Recursive, Exclude, AllWithinBucket, Versions}
}
