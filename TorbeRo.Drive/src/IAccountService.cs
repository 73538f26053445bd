/// <summary>
/// Authenticates, revokes and registers by CacheKey or by directory and name.
/// </summary>
internal interface IAccountService
{
    CacheEntry2 Authenticate(CacheKey key);
    CacheEntry2 Authenticate(string directory, string name);
    void Revoke(CacheKey key);
    void Register(CacheKey key);
    void Configure(string first, string second, string third, string fourth, bool flag);
}
