using System;
using TorbeRo.Base.Encryption;
using TorbeRo.Base;

/// <summary>
/// Looks up stored blocks by their position
/// </summary>
abstract class BlockLookup : IDisposable {

	/// <summary>
	/// Returns the block at the given position, or null when none is there.
	/// </summary>
	public abstract DataChunk FindBlock(long pos);

	#region Overrides of base methods

	public abstract void Dispose();
	#endregion
} // end of BlockLookup
