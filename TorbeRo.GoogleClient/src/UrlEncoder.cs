using System;

/// <summary>
/// URL-encodes a text for a header value (GoogleConnection.UploadSingleObject sends the object key
/// this way).
/// </summary>
internal static class UrlEncoder
{
    public static string Encode(string text)
    {
        return Uri.EscapeDataString(text ?? string.Empty);
    }
}
