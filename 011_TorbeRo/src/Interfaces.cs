using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using TorbeRo.Base.Collections;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

/// <summary>
/// Item filter callback
/// </summary>
public delegate bool ItemFilterHandler(ReadOnlyList<string> names, List<ObjectEntry> sourceItems, List<ObjectEntry> resultItems, TransferOptions options, bool recursive);

/// <summary>
/// Request context
/// </summary>
internal interface IRequestContext
{
    HttpWebRequest Request { get; }
    IXmlResponse GetResponse();
    /// <summary>
    /// Uses the internal ProcessingState, which is why this interface must stay internal.
    /// </summary>
    ProcessingState Status { get; }
    void ApplyHeaders(Dictionary<string, string> headers);
    string Endpoint { get; }
}

/// <summary>
/// Named object
/// </summary>
public interface INamed
{
    string Name { get; }
}

/// <summary>
/// S3 account
/// </summary>
public interface IS3Account
{
    string AccountName { get; }
    string AccessKey { get; }
    bool IsActive { get; }
    List<string> Buckets { get; }
    /// <summary>
    /// Settings go in per call, so one account can produce clients with different settings.
    /// </summary>
    OriginAccessIdentity CreateClient(S3Settings settings);
    void ApplyPolicy(string name, List<string> items, bool enable);
}

/// <summary>
/// Storage item
/// </summary>
public interface IStorageItem : IWebItem
{
    CloudFolder GetPermission();
    string GetUrl2(UrlType urlType, string host, DateTime? expires, bool secure, bool signed, PolicySettings policy);
    void Refresh();
    bool IsShared { get; }
    /// <summary>
    /// Parent and Owner are set-only, so an item can be given change callbacks but cannot report
    /// which ones it holds.
    /// </summary>
    ItemChangedHandler Parent { set; }
    ItemChangedHandler Owner { set; }
    /// <summary>
    /// The cancellation state passed in lets a caller stop a listing that is still running.
    /// </summary>
    CloudNode[] GetChildren(CancelToken state);
    string Path { get; }
    /// <summary>
    /// Size is an int, so it cannot hold a value above int.MaxValue.
    /// </summary>
    int Size { get; }
    bool IsFolder { get; }
    bool IsPublic { get; }
    bool IsReadOnly { get; }
}

/// <summary>
/// XML response
/// </summary>
public interface IXmlResponse : INamed
{
    ResponseStatus Parser { get; }
    string GetRequestId();
    XmlReader GetXmlReader();
}
