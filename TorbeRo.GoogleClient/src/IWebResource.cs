/*
 * Declares a web item that returns GoogleFolder details and builds URLs.
 */
using System;
using TorbeRo.Client.IO;

public interface IWebResource : IWebItem
{
    GoogleFolder GetDetails();

    String GetUrl(UrlType type, string process, DateTime? expires, bool viaHttps, bool useDomain);
}
