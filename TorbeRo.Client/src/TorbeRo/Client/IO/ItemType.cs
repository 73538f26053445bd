/*
 * Folder is 0, so a default ItemType is Folder, not NA.
 */
namespace TorbeRo.Client.IO {
	[System.Reflection.Obfuscation]
	public enum ItemType {
		Folder, File, NA
	}
}
