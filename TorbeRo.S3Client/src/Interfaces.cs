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
    /// <summary>
    /// Parent adds a change callback (once per target) and Owner removes it: the implementers hold
    /// them as methods. The item's other members (IsShared, Path, Size, IsFolder, IsPublic,
    /// IsReadOnly) stand on the implementing classes, one as a property, the other as a method.
    /// </summary>
    void Parent(ItemChangedHandler handler);
    void Owner(ItemChangedHandler handler);
    /// <summary>
    /// The cancellation state passed in lets a caller stop a listing that is still running.
    /// </summary>
    CloudNode[] GetChildren(CancelToken state);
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
