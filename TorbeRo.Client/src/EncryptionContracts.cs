/*
 * Declares contracts for encryption keys and settings. IKeyMaterial holds key and IV byte arrays,
 * and IEncryptionKey adds a password, key-changed listeners and Apply. IEncryptionSettings exposes
 * read-only cipher parameters using the .NET CipherMode and PaddingMode enums.
 */
using System;
using System.Security.Cryptography;

using TorbeRo.Base.Encryption;

public interface IKeyMaterial {
	byte[] Key { get; }
	void SetKey(byte[] key);
	byte[] Iv { get; }
	void SetIv(byte[] iv);
}

public interface IEncryptionKey : IKeyMaterial {
	string Password { get; }
	void SetPassword(string password);
	void AddKeyChangedListener(EventHandler<MessageEventArgs> handler);
	void RemoveKeyChangedListener(EventHandler<MessageEventArgs> handler);
	void Apply(MessageEventArgs args);
}

/// <summary>
/// No setters are declared. Rounds is a byte, so it ranges from 0 to 255, and BlockSize is a
/// ushort, ranging from 0 to 65535.
/// </summary>
internal interface IEncryptionSettings {
	EncryptionAlgorithm Algorithm { get; }
	CipherMode Mode { get; }
	PaddingMode Padding { get; }
	ushort BlockSize { get; }
	byte Rounds { get; }
	int KeySize { get; }
	byte[] Salt { get; }
}

public interface IVersionInfo {
	string VersionName();
	uint VersionNumber();
}

public interface IHeaderCollection {
	string ContentType();
	string ContentEncoding();
	string CacheControl();
	string ETag();
	string LastModified();
	bool Contains(string name);
}

public interface IContextProvider {
	EncryptionParameters Context();
}
