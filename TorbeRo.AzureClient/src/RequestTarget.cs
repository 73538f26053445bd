using System;
using TorbeRo.Base;

/// <summary>
/// Target of a request to Azure Storage
/// </summary>
public class RequestTarget
{
    /// <summary>
    /// Values are stored as given with no validation; null or empty names are accepted.
    /// </summary>
    public RequestTarget(TorbeRo.Base.HttpUtil.RequestStyle requestStyle, string accountName, string containerName, string blobName)
    {
        // Setters are private, so a target cannot change after construction.
        this.Style = requestStyle;
        this.AccountName = accountName;
        this.ContainerName = containerName;
        this.BlobName = blobName;
    }

    /// <summary>
    /// Request style
    /// </summary>
    public TorbeRo.Base.HttpUtil.RequestStyle Style { get; private set; }
    /// <summary>
    /// Account name
    /// </summary>
    public String AccountName { get; private set; }
    /// <summary>
    /// Container name
    /// </summary>
    public String ContainerName { get; private set; }
    /// <summary>
    /// Blob name
    /// </summary>
    public String BlobName { get; private set; }
}
