/*
 * Ignores the lease it is given and returns null, which remoting treats as an unlimited lifetime.
 */
using System.Runtime.Remoting.Lifetime;

public static class LeaseUtilities
{
    public static ILease DisableLease(ILease lease)
    {
        return null;
    }
}
