/*
 * File is 0 and the default; values follow declaration order up to VirtualRoot at 6.
 */
namespace TorbeRo.Client.IO {
	[System.Reflection.Obfuscation]
	public enum ObjectType {
		File, VirtualFolder, Folder, ExternalBucket, Bucket, PhisicalDisc, VirtualRoot
	}
}
