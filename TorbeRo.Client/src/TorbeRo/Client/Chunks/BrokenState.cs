/*
 * Flag set for chunk-map problems and in-progress states; each value is a separate bit, so
 * NoMap|BrokenChunks gives 17.
 */
using System;

namespace TorbeRo.Client.Chunks {
	[Flags]
	[System.Reflection.Obfuscation]
	public enum BrokenState {
		None = 0, NoMap = 1, InvalidMap = 2, IncompleteMap = 4, NotAllChunksPresent = 8, BrokenChunks = 16, SurplusChunksPresent = 32, Fixing = 64, Uploading = 128
	}
}
