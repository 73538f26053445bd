/*
 * Credentials that pair an access key id with a secret key; the short constructor leaves the web
 * id null and stamps the current UTC time as last modified.
 */
using System;
using App.Strings;

public class TemporaryCredentials : BaseCredentials
{
    public TemporaryCredentials(string accessKeyId, string secretAccessKey) : this(null, accessKeyId, secretAccessKey, DateTime.UtcNow)
    {
    }

    public TemporaryCredentials(string webGuid, string accessKeyId, string secretAccessKey, DateTime lastModifiedUtc) : base(webGuid)
    {
        // Only null is rejected here; an empty string passes both checks and is stored as given.
        if (accessKeyId == null)
            throw new ArgumentNullException(StringTable.GetString911());
        if (secretAccessKey == null)
            throw new ArgumentNullException(StringTable.GetString912());

        AccessKeyId = accessKeyId;
        SecretAccessKey = secretAccessKey;
        LastModifiedUtc = lastModifiedUtc;
    }
    public string AccessKeyId { get; set; }
    public string SecretAccessKey { get; private set; }
}
