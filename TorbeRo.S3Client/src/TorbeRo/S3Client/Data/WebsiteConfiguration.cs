/*
 * Holds a website setting made of an index document and an error document. CreateEmpty fills both
 * with empty strings rather than nulls, while Clone copies each part through its own Clone and
 * keeps a missing part as null.
 */
using System;

namespace TorbeRo.S3Client.Data
{
    [Serializable]
    public class WebsiteConfiguration : ICloneable
    {
        public WebsiteIndexDocument IndexDocument { get; set; }

        public WebsiteErrorDocument ErrorDocument { get; set; }

        public static WebsiteConfiguration CreateEmpty()
        {
            var result = new WebsiteConfiguration();
            result.IndexDocument = new WebsiteIndexDocument();
            result.IndexDocument.Suffix = string.Empty;
            result.ErrorDocument = new WebsiteErrorDocument();
            result.ErrorDocument.Key = string.Empty;
            return result;
        }

        public object Clone()
        {
            var result = new WebsiteConfiguration();
            result.IndexDocument = IndexDocument == null ? null : (WebsiteIndexDocument)IndexDocument.Clone();
            result.ErrorDocument = ErrorDocument == null ? null : (WebsiteErrorDocument)ErrorDocument.Clone();
            return result;
        }
    }
}
