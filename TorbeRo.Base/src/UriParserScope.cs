/*
 * Temporarily changes how a HttpWebRequest's Uri is handled for the life of a using block, by
 * rewriting private framework fields through CollectionHelper reflection helpers. Depending on a
 * feature flag it either overwrites a string field of the Uri with customScheme or swaps the Uri's
 * parser for OverridingUriParser, saving the old value. Dispose restores what was saved; when
 * ShouldWorkAround says no, nothing is touched and requesetUri stays null.
 */
using System;
using System.Net;

class UriParserScope : IDisposable
{
    private readonly Uri requesetUri;
    private readonly UriParser originalParser;
    private readonly string originalSchema;

    public UriParserScope(HttpWebRequest request, string customScheme)
    {
        if (!ShouldWorkAround(request, customScheme))
        {
            return;
        }

        // In this mode only the scheme override applies, since ShouldWorkAround returns false here
        // unless customScheme is set.
        if (FeatureFlags.IsFlagOneSet())
        {
            requesetUri = CollectionHelper.GetFieldValue(request, Strings.Messages.qE()) as Uri;
            originalSchema = CollectionHelper.GetFieldValue(requesetUri, Strings.Messages.qe()) as string;
            CollectionHelper.SetFieldValue(requesetUri, Strings.Messages.qe(), customScheme);
            return;
        }

        requesetUri = CollectionHelper.GetFieldValue(request, Strings.Messages.qF()) as Uri;
        originalParser = CollectionHelper.GetFieldValue(requesetUri, Strings.Messages.qf()) as UriParser;

        var uriParser = new OverridingUriParser(request, originalParser, customScheme);

        CollectionHelper.SetFieldValue(requesetUri, Strings.Messages.qf(), uriParser);
    }

    /// <summary>
    /// Any custom scheme gives true; otherwise, unless a flag disables it, the original string with
    /// its query cut off is searched for several marker substrings, then the text after the escaped
    /// scheme-and-server prefix for one more.
    /// </summary>
    private static bool ShouldWorkAround(HttpWebRequest request, string customScheme)
    {
        if (FeatureFlags.IsFlagTwoSet())
        {
            return false;
        }

        if (customScheme != null)
        {
            return true;
        }

        if (FeatureFlags.IsFlagOneSet())
        {
            return false;
        }

        var uri = request.RequestUri.OriginalString;
        var indexOfQuery = uri.IndexOf('?');

        if (indexOfQuery > -1)
        {
            uri = uri.Substring(0, indexOfQuery);
        }

        if (uri.Contains(Strings.Messages.qG()) || uri.Contains(Strings.Messages.qg()))
        {
            return true;
        }

        if (uri.Contains(Strings.Messages.qH()) || uri.Contains(Strings.Messages.qh()))
        {
            return true;
        }

        if (uri.Contains(Strings.Messages.qI()))
        {
            return true;
        }

        var authority = request.RequestUri.GetComponents(UriComponents.SchemeAndServer, UriFormat.UriEscaped);
        // Assumes the original string begins with exactly the escaped scheme-and-server text, so
        // its length marks where the path starts.
        var pathAndQuery = uri.Substring(authority.Length);
        if (pathAndQuery.Contains(Strings.Messages.qi()))
        {
            return true;
        }

        return false;
    }

    public void Dispose()
    {
        if (requesetUri == null)
        {
            return;
        }

        // The branch is chosen from the flag again, so the flag must read the same as when the
        // scope was built for the saved value to return to the field it came from.
        if (FeatureFlags.IsFlagOneSet())
        {
            CollectionHelper.SetFieldValue(requesetUri, Strings.Messages.qe(), originalSchema);
            return;
        }

        CollectionHelper.SetFieldValue(requesetUri, Strings.Messages.qf(), originalParser);
    }

    private class OverridingUriParser : UriParser
    {
        private readonly HttpWebRequest request;
        private readonly UriParser originalParser;
        private readonly string customScheme;

        public OverridingUriParser(HttpWebRequest request, UriParser originalParser, string customScheme)
        {
            this.request = request;
            this.originalParser = originalParser;
            this.customScheme = customScheme;

            // Copies two private fields from the replaced parser so this one behaves like it
            // wherever it does not override.
            var flags = CollectionHelper.GetFieldValue(this.originalParser, Strings.Messages.qJ());
            CollectionHelper.SetFieldValue(this, Strings.Messages.qJ(), flags);

            var port = CollectionHelper.GetFieldValue(this.originalParser, Strings.Messages.qj());
            CollectionHelper.SetFieldValue(this, Strings.Messages.qj(), port);
        }

        protected override string GetComponents(Uri uri, UriComponents components, UriFormat format)
        {
            if (customScheme != null)
            {
                var syntax = CollectionHelper.GetFieldValue(uri, Strings.Messages.qK());
                CollectionHelper.SetFieldValue(syntax, Strings.Messages.kW(), customScheme);
            }

            // PathAndQuery is cut straight from the original string after the authority, so it is
            // returned as written rather than as the base parser would rebuild it.
            if (components == UriComponents.PathAndQuery)
            {
                var authority = base.GetComponents(uri, UriComponents.SchemeAndServer, format);
                var pathAndQuery = uri.OriginalString.Substring(authority.Length);
                return pathAndQuery;
            }

            return base.GetComponents(uri, components, format);
        }
    }
}
