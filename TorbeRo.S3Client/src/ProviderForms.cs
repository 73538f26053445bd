using TorbeRo.Client.Options;

/// <summary>
/// The calls this part makes on 005's StorageProviderBase under its own names.
/// </summary>
internal static class ProviderForms
{
    /// <summary>The provider's account settings (GetSettings()).</summary>
    public static Settings A(this StorageProviderBase provider) { return provider.GetSettings(); }

    /// <summary>The provider's account settings (GetSettings()).</summary>
    public static Settings GetContext(this StorageProviderBase provider) { return provider.GetSettings(); }
}
