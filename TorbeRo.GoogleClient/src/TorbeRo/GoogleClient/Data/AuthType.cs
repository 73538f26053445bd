/*
 * Two authentication schemes: an access/secret key pair or OAuth 2.0.
 */
namespace TorbeRo.GoogleClient.Data
{
    public enum AuthType
    {
        AccessAndSecretKey = 0,
        OAuth20 = 1,
    }
}
