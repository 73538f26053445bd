/*
 * Contract for services that return a temporary access key, secret key, token and expiry.
 */
using System;

namespace TorbeRo.S3Client.WebService
{
    interface ISGService
    {
        void GetTempCredentials(string accountID, string email, string password, out string tempAccessKey, out string tempSecretKey, out string token, out DateTime expireDate);
    }
}
