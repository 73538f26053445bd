/// <summary>
/// Hands out increasing ids atomically across threads; Next returns the incremented value, so after
/// Reset(n) the next id is n + 1.
/// </summary>
static class ItemSequence {
    static long _cookie;

    public static ItemProperties Next() {
        long next = System.Threading.Interlocked.Increment(ref _cookie);
        return new ItemProperties(next);
    }

    public static void Reset(long lastUsedCookie) {
        System.Threading.Interlocked.Exchange(ref _cookie, lastUsedCookie);
    }
}
