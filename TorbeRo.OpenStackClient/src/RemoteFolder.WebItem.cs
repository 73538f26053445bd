using System;
using TorbeRo.Client.IO;

/// <summary>
/// The web-item side of a folder. A folder keeps no headers of its own: only a container
/// (ObjectTarget) has metadata to read and save, so the others refuse those calls.
/// </summary>
public abstract partial class RemoteFolder
{
    public virtual HeaderSet Headers
    {
        get { throw new NotSupportedException(); }
    }

    public virtual void SaveHeaders(HeaderSet headers, ResumableRangeTracker sync)
    {
        throw new NotSupportedException();
    }

    public void HandleDateModifyHeader(ref CaseInsensitiveDictionary headers, DateTime dateModify)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The header that carries a file's own modification time.
    /// </summary>
    public string CustomModifyDateHeaderName
    {
        get { return ProviderKeys.GetInstance().CacheControl(); }
    }

    /// <summary>
    /// The listing this folder stands for, when it is a folder inside a container.
    /// </summary>
    public TransferState GetItemData()
    {
        return this as TransferState;
    }

    /// <summary>
    /// Like the three-argument form: the expiry and the two switches do not change the address.
    /// </summary>
    public string GetUrl(UrlType urlType, string bucket, DateTime? expires, bool isUseSSL, bool encode)
    {
        return GetUrl(urlType, bucket, expires);
    }
}
