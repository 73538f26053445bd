/*
 * URL kinds passed to IWebItem.GetUrl; Normal is 0, the default.
 */
namespace TorbeRo.Client.IO {
	[System.Reflection.Obfuscation]
	public enum UrlType { Normal, Security, Rtmp }
}
