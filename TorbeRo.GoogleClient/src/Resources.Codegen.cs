/*
 * Supplies one lazily created NameMatcher subclass whose overrides each return a fixed string from
 * GoogleConstants.MetaHeaders. GetInstance checks the instance once without locking and again
 * under the syncRoot lock, so once the instance exists, callers skip the lock, and two threads
 * that both saw null still create only one object.
 */
using ProviderBase = NameMatcher;
internal class SharedProvider : ProviderBase {
    /// <summary>
    /// Volatile, so a thread that reads it outside the lock sees the published reference.
    /// </summary>
    private static volatile ProviderBase instance;
    [System.Runtime.CompilerServices.SpecialName]
    public static ProviderBase GetInstance() {
        bool lockTaken;
        object lockObject = default;
        if ((object)instance == null) {
            lockTaken = false;
            try {
                // Passing lockTaken by ref lets the finally block exit the monitor only if Enter
                // actually acquired it.
                System.Threading.Monitor.Enter(lockObject = syncRoot, ref lockTaken);
                // Another thread may have created the instance while this one waited for the lock.
                if ((object)instance == null) {
                    instance = new SharedProvider();
                }
            } finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }
        return instance;
    }
    /// <summary>
    /// Private, so GetInstance is the only way to get an instance.
    /// </summary>
    private SharedProvider() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string ContentType() {
        return GoogleConstants.MetaHeaders.MetaPrefixedNameA;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string ContentEncoding() {
        return GoogleConstants.MetaHeaders.MetaPrefixedNameB;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string CacheControl() {
        return GoogleConstants.MetaHeaders.MetaPrefixedNameC;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string ETag() {
        return GoogleConstants.MetaHeaders.MetaPrefixedNameE;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string LastModified() {
        return GoogleConstants.MetaHeaders.MetaPrefixedNameD;
    }
    /// <summary>
    /// Static and initialized with the type, so it exists before any caller reaches the lock.
    /// </summary>
    private static object syncRoot = new object();
}
