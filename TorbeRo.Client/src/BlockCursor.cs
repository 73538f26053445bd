using System.Collections.Generic;

/// <summary>
/// Represents iterator object over stored blocks
/// </summary>
class BlockCursor : BlockLookup {
	/// <summary>
	/// Forward-only cursor over the reader's blocks; it cannot rewind, so requests must come in
	/// increasing position order.
	/// </summary>
	StorageBlockReader zip;
	IEnumerator<DataChunk> zipStreamEntryEnumerator;
	bool eofReached;
	DataChunk currentStreamEntry;

	// this property will not change after item is loaded for viewing so no synch required
	public uint BlockSize {
		get { return zip.GetHeader().BlockSize; }
	}

	// this property will not change after item is loaded for viewing so no synch required
	public ulong Length {
		get { return zip.GetHeader().fileSize; }
	}

	#region Constructor
	public BlockCursor(StorageBlockReader aZip) {
		zip = aZip;
		// Enumeration is lazy: no stream is opened until the first lookup advances it.
		zipStreamEntryEnumerator = zip.EnumerateBlocks().GetEnumerator();
	}
	#endregion

	#region Overrides of BlockLookup
	// Get first not-yet-read block with Offset >= pos
	// This assumes that reads are done sequentially
	public override DataChunk FindBlock(long pos) {
		if (eofReached) {
			return null;
		}
		if (currentStreamEntry != null) {
			// A repeated request for the current position returns the cached block without
			// advancing.
			if (currentStreamEntry.Offset == pos) {
				return currentStreamEntry;
			}
			// A position before the current block was skipped or has no block, so null is returned
			// rather than rewinding.
			if (currentStreamEntry.Offset > pos) {
				return null;
			}
		}

		// Blocks before pos are discarded while advancing; a later request for them returns null.
		AssumePosAccess(pos);
		if (currentStreamEntry != null && currentStreamEntry.Offset == pos) {
			return currentStreamEntry;
		}

		return null;
	}

	/// <summary>
	/// Advances to the first block at or after pos; when the blocks run out the cursor stays at end
	/// for good.
	/// </summary>
	private void AssumePosAccess(long pos) {
		while (zipStreamEntryEnumerator.MoveNext()) {
			if (zipStreamEntryEnumerator.Current.Offset >= pos) {
				currentStreamEntry = zipStreamEntryEnumerator.Current; // fast forwarded until position requested 
				return;
			}
		}
		// apparently we reached end of data
		eofReached = true;
		currentStreamEntry = null;
	}

	public override void Dispose() {
		zipStreamEntryEnumerator.Dispose();
	}
	#endregion
} // end of BlockCursor
