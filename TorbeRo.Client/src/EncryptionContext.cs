/*
 * Encryption parameters for an operation. Settings, a flag, a uint array and two ints are fixed at
 * construction through private setters, while a completion flag and an ItemCache can be set later.
 */
using TorbeRo.Base.Encryption;

public class EncryptionContext : OperationParams {
    private EncryptionSettings m_encryptionSettings;

    private bool m_generateKeyIfNoOptions;

    private uint[] m_compress;

    private int m_offset;

    private int m_count;

    private bool m_full;

    private ItemCache m_transform;

    /// <summary>
    /// Arguments map in order: _GenerateKeyIfNoOptions is read by IsEncrypted, _Compress by
    /// GetKeyWords, _Offset by GetRounds and _Count by GetBlockSize. The array reference is kept as
    /// given, so later changes made to it by the caller show here.
    /// </summary>
    public EncryptionContext(EncryptionSettings _EncryptionSettings, bool _GenerateKeyIfNoOptions,
                             uint[] _Compress, int _Offset, int _Count) {
        this.SetSettings(_EncryptionSettings);
        this.SetEncrypted(_GenerateKeyIfNoOptions);
        this.SetKeyWords(_Compress);
        this.SetRounds(_Offset);
        this.SetBlockSize(_Count);
    }

    /// <summary>
    /// Hides OperationParams.GetOwner; through a base-typed reference the OperationState is
    /// returned instead.
    /// </summary>
    public EncryptionSettings GetOwner() {
        return this.m_encryptionSettings;
    }

    private void SetSettings(EncryptionSettings value) {
        this.m_encryptionSettings = value;
    }

    public bool IsEncrypted() {
        return this.m_generateKeyIfNoOptions;
    }

    private void SetEncrypted(bool value) {
        this.m_generateKeyIfNoOptions = value;
    }

    public uint[] GetKeyWords() {
        return this.m_compress;
    }

    private void SetKeyWords(uint[] value) {
        this.m_compress = value;
    }

    public int GetRounds() {
        return this.m_offset;
    }

    private void SetRounds(int value) {
        this.m_offset = value;
    }

    public int GetBlockSize() {
        return this.m_count;
    }

    private void SetBlockSize(int value) {
        this.m_count = value;
    }

    public bool IsComplete() {
        return this.m_full;
    }

    public void SetComplete(bool value) {
        this.m_full = value;
    }

    public ItemCache GetTransform() {
        return this.m_transform;
    }

    public void SetTransform(ItemCache value) {
        this.m_transform = value;
    }
}
