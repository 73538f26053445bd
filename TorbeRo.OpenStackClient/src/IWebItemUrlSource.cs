/*
 * Declares a web item that reports its transfer state and builds URLs.
 */
using System;

using TorbeRo.Client.IO;

public interface IWebItemUrlSource : IWebItem
{
    TransferState GetItemData();
    string GetUrl(UrlType urlType, string bucket, DateTime? expires, bool isUseSSL, bool encode);
}
