/*
 * Rule kinds; Compression is 0, so an unset RuleType reads as Compression.
 */
namespace TorbeRo.Client.Options.UploadRules {
	[System.Reflection.Obfuscation]
	public enum RuleType { Compression, Encryption, SetHTTPHeaders }
}
