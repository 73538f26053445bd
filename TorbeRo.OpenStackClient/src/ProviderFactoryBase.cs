using System.IO;
using ProviderInstance = NameMatcher;

/// <summary>
/// Reads a download as the account stores it: decrypted and decompressed as the response's
/// headers say, under the header names that the provider instance gives.
/// </summary>
public abstract class ProviderFactoryBase
{
    protected abstract ProviderInstance GetProviderInstance();

    /// <summary>
    /// The password decrypts an encrypted body; the mode says whether a compressed body is
    /// decompressed.
    /// </summary>
    public Stream ReadResponseStream(ApiResponse result, string password, TransferMode mode)
    {
        return new ProcessedStream(result.GetStream(), result.Headers, GetProviderInstance(), mode, password);
    }
}
