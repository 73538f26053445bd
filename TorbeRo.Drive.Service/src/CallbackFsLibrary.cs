/// <summary>
/// Prepares the callback file system library for this process once its disk driver is found
/// running: the library takes the product id of the driver that the drives mount through
/// (its per-process initialisation).
/// </summary>
internal static class CallbackFsLibrary
{
    public static void Initialize(string productId)
    {
        CallbackFS.CallbackFileSystem.Initialize(productId);
    }
}
