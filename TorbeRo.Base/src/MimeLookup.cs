using System;
using System.Collections.Generic;

/// <summary>
/// Static class to provide quick access to data and functions of the MimeTypeCache class
/// </summary>
public static class MimeLookup
{
    /// <summary>
    /// Builds a full snapshot for each lookup. The extension keeps its dot and is lowercased before
    /// the lookup.
    /// </summary>
    public static string FindContentType(string fileName)
    {
        var baseData = new MimeTypeCache();
        string mimeType = null;
        var index = fileName.LastIndexOf('.');
        // Dot at index 0 or no dot (-1) means no extension, and the dot must follow the last
        // backslash. For example, "C:\dir.v2\file" has its last dot at 6 and its last backslash at
        // 9, so the default is used.
        if (0 < index && index > fileName.LastIndexOf('\\'))
        {
            mimeType = baseData.CreateSnapshot().GetValueOrNull(fileName.Substring(index).ToLowerInvariant());
        }

        if (mimeType == null)
        {
            // Unknown or missing extensions resolve to the entry stored under
            // Strings.Messages.oj().
            mimeType = baseData.CreateSnapshot()[Strings.Messages.oj()];
        }

        return mimeType;
    }

    /// <summary>
    /// Sets the mime type of a file extension in the working mime type map
    /// </summary>
    /// <param name="extension">File extension</param>
    /// <param name="mimeType">Mime type</param>
    public static void RegisterExtension(string extension, string mimeType)
    {
        var baseData = new MimeTypeCache();
        var mimeTypes = baseData.CreateSnapshot();
        mimeTypes[extension] = mimeType;
        MimeTypeCache.ReplaceEntries(mimeTypes);
    }

    /// <summary>
    /// Gets collection of unique mime types in the working MimeTypes map
    /// </summary>
    /// <returns>Mime types</returns>
    public static IEnumerable<string> GetKnownContentTypes()
    {
        var baseData = new MimeTypeCache();
        return CollectionHelper.Distinct<string>(baseData.CreateSnapshot().Values);
    }
}
