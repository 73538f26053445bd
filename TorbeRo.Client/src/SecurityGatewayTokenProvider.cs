/*
 * Gets temporary FTP credentials from the security gateway service as a token and logs failures,
 * leaving caching and locking to the base class.
 */
using System;
using System.Web.Services.Protocols;

using TorbeRo.Client.Options;
using TorbeRo.Client.SG;
using TorbeRo.Client.SG.MBS;
using Resources2;

/// <summary>
/// Requests temporary FTP credentials from the security gateway
/// </summary>
internal class SecurityGatewayTokenProvider : CachedTokenProvider
{
    private MBSSGServiceBase _Service;

    internal SecurityGatewayTokenProvider(FTPSGSettings settings)
    {
        _Service = WebServiceFactory.GetSG(settings);
    }

    protected override AuthToken FetchToken(CancelToken flag)
    {
        FTPMBSAuthData authData;
        // A SOAP fault is logged and wrapped in SecurityGatewayException; any other failure is
        // logged with its exception and rethrown unchanged.
        try
        {
            _Service.GetFtpTempCredentials(out authData);
        }
        catch (SoapException ex)
        {
            Logger.Error(StringTable.GetString247());
            throw new SecurityGatewayException(ex);
        }
        catch (Exception ex)
        {
            Logger.Error(StringTable.GetString248(), ex);
            throw;
        }
        SessionCredentials credentials = new SessionCredentials(authData.Login, authData.Password, authData.ExpireDate);
        return credentials;
    }

    /// <summary>
    /// With zero minutes, cached credentials are reused until their expiry time is reached, then
    /// fetched again.
    /// </summary>
    protected override int ValidityMinutes
    {
        get { return 0; }
    }
}
