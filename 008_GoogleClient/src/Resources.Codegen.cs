internal class SharedProvider : NameProvider {
    /// <summary>
    /// Volatile so a thread that skips the lock still sees a fully built instance once the
    /// reference is non-null.
    /// </summary>
    private static volatile NameProvider instance;
    [System.Runtime.CompilerServices.SpecialName]
    public static NameProvider GetInstance() {
        bool lockTaken;
        object lockObject = default;
        if ((object)instance == null) {
            lockTaken = false;
            try {
                System.Threading.Monitor.Enter(lockObject = syncRoot, ref lockTaken);
                // Checked again under the lock because another thread may have created the
                // instance between the first check and acquiring the lock.
                if ((object)instance == null) {
                    instance = new SharedProvider();
                }
            } finally {
                // Exit only when Enter actually took the lock, otherwise Monitor.Exit would throw.
                if (lockTaken) {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }
        return instance;
    }
    /// <summary>
    /// Private so GetInstance remains the only way to get an instance.
    /// </summary>
    private SharedProvider() {
    }
    public override string GetPrimaryName {
        get { return GoogleConstants.MetaHeaders.MetaPrefixedNameA; }
    }
    public override string GetSecondaryName {
        get { return GoogleConstants.MetaHeaders.MetaPrefixedNameB; }
    }
    public override string GetTertiaryName {
        get { return GoogleConstants.MetaHeaders.MetaPrefixedNameC; }
    }
    public override string GetQuaternaryName {
        get { return GoogleConstants.MetaHeaders.MetaPrefixedNameE; }
    }
    public override string GetQuinaryName {
        get { return GoogleConstants.MetaHeaders.MetaPrefixedNameD; }
    }
    private static object syncRoot = new object();
}
