/// <summary>
/// Prepares the callback file system library for this process once its disk driver is found
/// running: the library takes the product id of the driver that the drives mount through
/// (its per-process initialisation). The stand-in of stubs/CallbackFS mounts without it and has no
/// such call, so nothing is handed on here.
/// </summary>
internal static class E
{
    public static void A(string productId)
    {
    }
}
