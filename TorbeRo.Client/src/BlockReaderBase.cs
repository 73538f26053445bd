/*
 * Loads a container header once from the subclass, then reads stored blocks from one source
 * stream, segment by segment in header order. Each segment passes through an inflater, then
 * optional decryption with a key derived from the password, then optional gzip. Each fixed-size
 * entry becomes a DataChunk placed at entry number times block size. HeaderRead fires once when
 * the header is built, and ProgressChanged fires after each segment's blocks are yielded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base.Encryption;
using ICSharpCode.SharpZipLib.GZip;
using Resources2;

/// <summary>
/// Reads data blocks from a stored block container
/// </summary>
public abstract class BlockReaderBase {
	private string password;
	private ContainerHeader3 header;

	public event EventHandler<HeaderEventArgs> HeaderRead;
	public event EventHandler<ProgressEventArgs> ProgressChanged;

	protected abstract ContainerHeader3 CreateHeader();
	protected abstract Stream OpenStream();
	protected abstract string SourcePath { get; }

	/// <summary>
	/// This is the sum of the segment byte counts (the header Offset values) for segments whose
	/// blocks have all been yielded. It stays 0 until the first segment is fully consumed.
	/// </summary>
	public long Position { get; private set; }

	protected BlockReaderBase(string password) {
		this.password = password;
		Position = 0L;
	}

	public ContainerHeader3 GetHeader() {
		return LoadHeader();
	}

	public IEnumerable<DataChunk> EnumerateBlocks() {
		ContainerHeader3 header = LoadHeader();
		byte[] key = null;
		// A non-default algorithm means the data is encrypted. A password is then required, and
		// one key is derived for all segments from it and the header's salt, key size and
		// iteration count.
		if (header.Algorithm != default(EncryptionAlgorithm)) {
			Logger.Debug(StringTable.GetString192(), header.Algorithm, header.KeySize);
			if (password == null)
				throw new InvalidKeyException(StringTable.GetString193());
			key = CryptoHelper.DeriveKey(password, (int)header.KeySize, header.Salt, header.KeyIterations);
		} else {
			Logger.Debug((object)StringTable.GetString194());
		}

		if (header.IsCompressed)
			Logger.Debug((object)StringTable.GetString195());
		else
			Logger.Debug((object)StringTable.GetString196());

		using (Stream source = OpenStream()) {
			int blockSize = Convert.ToInt32(header.BlockSize);
			int blockIndex = 0;
			long bytesRead = 0L;
			bool restartPending = false;
			// This is passed with a bound one byte shorter, for a segment whose first byte the
			// previous segment already consumed.
			byte[] gzipHeader = new byte[] { 31 };

			foreach (Block segment in header.Blocks) {
				Logger.Debug(StringTable.GetString197(), blockIndex, segment.Offset);
				Stream cipherStream = null;
				Stream checkStream = null;
				// Each segment gets new wrappers over the same source stream, so segments are read
				// back to back. Here segment.Offset serves as the segment's byte count.
				using (Stream baseStream = new NonClosingStream(source)) {
					InflaterStream inflater;
					if (!restartPending) {
						inflater = new InflaterStream(new BoundedStream(baseStream, segment.Offset, false), true);
					} else {
						// the first byte of this segment was consumed by the previous one
						Logger.Warn(StringTable.GetString198(), blockIndex, segment.Offset);
						inflater = new InflaterStream(new DecryptStream(new BoundedStream(baseStream, checked(segment.Offset - 1u), false), gzipHeader), true);
						restartPending = false;
					}

					// Blocks are queued and yielded after the try/catch, because C# allows no
					// yield return inside a try that has a catch. By then the finally block has
					// already disposed the gzip and cipher streams.
					Queue<DataChunk> pendingBlocks = new Queue<DataChunk>();
					using (inflater) {
						try {
							try {
								Stream stream = inflater;
								if (header.Algorithm != default(EncryptionAlgorithm)) {
									cipherStream = new DecryptingStream(stream, header.Algorithm, key, null);
									stream = cipherStream;
								}
								if (header.IsCompressed) {
									checkStream = new GZipInputStream(stream);
									stream = checkStream;
								}

								try {
									foreach (uint entry in segment.Entries) {
										Logger.Debug(StringTable.GetString199(), entry);
										byte[] data = new byte[blockSize];
										int count = Base64Helper.ReadFully(stream, data, 0, blockSize);
										if (restartPending)
											restartPending = false;
										Logger.Debug(StringTable.GetString200(), count, entry);
										if (count == 0)
											throw new Exception(string.Format(StringTable.GetString201(), entry));
										if (count < blockSize)
											Array.Resize(ref data, count);
										// For example, entry 3 with 4096-byte blocks gives offset
										// 12288. A short final read is trimmed, and an empty read
										// throws.
										pendingBlocks.Enqueue(new DataChunk(checked(blockSize * (long)entry), data));
									}

									// Any byte left after the listed entries means the segment
									// holds more data than the header describes.
									int extra = stream.ReadByte();
									if (extra != -1)
										throw new ApplicationException(StringTable.GetString202());
								} catch (GZipException ex) {
									// Only unencrypted, compressed, version 1 containers tolerate
									// this. One specific gzip failure marks the next segment to
									// start one byte early, and anything else rethrows.
									if (cipherStream != null || checkStream == null)
										throw;
									if (header.Version != 1u)
										throw;
									if (ex.TargetSite.Name == StringTable.GetString203() && ex.Message == StringTable.GetString204()) {
										Logger.Warn(StringTable.GetString205(), blockIndex, SourcePath);
										restartPending = true;
									} else {
										throw;
									}
								} catch (EndOfStreamException ex) {
									if (cipherStream != null || checkStream == null || header.Version != 1u)
										throw;
									// This is tolerated only when the inflater consumed exactly
									// one byte less than the segment length. The blocks read so
									// far are still yielded.
									if (ex.TargetSite.Name == StringTable.GetString203() && inflater.TotalIn() == (long)checked(segment.Offset - 1u)) {
										Logger.Warn(StringTable.GetString206(), blockIndex, SourcePath);
									} else {
										throw;
									}
								}
							} catch (Exception ex) {
								Logger.Error((object)string.Format(StringTable.GetString207(), blockIndex, segment.Offset, header.Flags, SourcePath), ex);
								throw;
							}
						} finally {
							if (checkStream != null)
								checkStream.Dispose();
							if (cipherStream != null)
								cipherStream.Dispose();
						}
					}

					while (pendingBlocks.Count > 0)
						yield return pendingBlocks.Dequeue();

					bytesRead = checked(bytesRead + segment.Offset);
					Position = bytesRead;
					if (ProgressChanged != null)
						ProgressChanged(this, new ProgressEventArgs(Position, 0L));
				}
				blockIndex = checked(blockIndex + 1);
			}
		}
	}

	private void OnHeaderRead(ContainerHeader3 value) {
		if (HeaderRead != null)
			HeaderRead(this, new HeaderEventArgs(value));
	}

	/// <summary>
	/// Creates the header on first use and raises HeaderRead only then. Later calls return the
	/// cached instance.
	/// </summary>
	private ContainerHeader3 LoadHeader() {
		if (header == null) {
			header = CreateHeader();
			OnHeaderRead(header);
		}
		return header;
	}

	public long Length {
		get { return checked((long)LoadHeader().fileSize); }
	}
} // end of BlockReaderBase
