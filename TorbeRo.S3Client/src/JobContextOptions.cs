/// <summary>
/// Holds the Glacier client settings, a StorageKey2, a vault name and an account id as
/// OperationParams. All four are fixed by the constructor because the setters are private.
/// DefaultJobContext is an OperationParams with no members of its own.
/// </summary>
public class JobContextOptions : OperationParams
{
    GlacierClientSettings request;
    
    public GlacierClientSettings GetRequest()
    {
        return this.request;
    }
    
    void SetRequest(GlacierClientSettings c)
    {
        this.request = c;
    }
    
    StorageKey2 options;
    
    public StorageKey2 GetOptions()
    {
        return this.options;
    }
    
    void SetOptions(StorageKey2 c)
    {
        this.options = c;
    }
    
    string vaultName;
    
    public string GetVaultName()
    {
        return this.vaultName;
    }
    
    void SetVaultName(string c)
    {
        this.vaultName = c;
    }
    
    string accountId;
    
    public string GetAccountId()
    {
        return this.accountId;
    }
    
    void SetAccountId(string c)
    {
        this.accountId = c;
    }
    
    /// <summary>
    /// The two strings are the vault name first, then the account id. Swapping them still compiles
    /// but mixes the two values up.
    /// </summary>
    public JobContextOptions(GlacierClientSettings c, StorageKey2 d, string e, string f)
    {
        this.SetOptions(d);
        this.SetRequest(c);
        this.SetVaultName(e);
        this.SetAccountId(f);
    }
}

internal class DefaultJobContext : OperationParams
{
}
