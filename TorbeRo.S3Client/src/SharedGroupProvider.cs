/*
 * Supplies credentials for requests. When the storage's settings carry SGSettings, it fetches
 * temporary credentials from a security gateway service. Otherwise it wraps the stored AWS key and
 * secret as fixed credentials. The gateway service object sits in static fields shared by every
 * instance. A new one is created under a static lock whenever the static settingsChanged flag is
 * set, and the SgSettings setter controls that flag.
 */
using SecurityGatewayException = TorbeRo.Client.SG.SecurityGatewayException;
using System;
using System.Security.Cryptography;
using System.Web.Services.Protocols;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.Client.SG;

internal class SharedGroupProvider : CredentialProvider
{
  private readonly S3Storage storage;
  private SGSettings sgSettings;
  private static ISGService service = null;
  private static bool settingsChanged = true;
  private static readonly object serviceLock = new object();

  internal SharedGroupProvider(S3Storage con, SGSettings settings)
  {
      storage = con;
      // 005's Settings raise no change event; the cached credentials are renewed when they
      // expire or after an expired-token reply (OnSettingsChanged drops them on demand).
    SgSettings = settings;
  }

  private void OnSettingsChanged(object sender, EventArgs e)
  {
    lock (aGT)
      aGt = null;
  }

  protected override BaseCredentials GetCredentials(CancelToken data)
  {
    // Without SGSettings, the stored AWS key and secret are returned as TemporaryCredentials with
    // a null session token and an expiry of DateTime.MaxValue.
    if(((StorageProviderBase)storage).A().SGSettings != null)
      return (BaseCredentials) GetTempCredentials2(data);
      return new TemporaryCredentials(null, 
              ((S3SettingsBase)(object)((StorageProviderBase)storage).A()).AWSKey, 
              ((S3SettingsBase)(object)((StorageProviderBase)storage).A()).AWSSecret,
              DateTime.MaxValue);
  }

  protected override BaseCredentials GetTempCredentials2(CancelToken data)
  {
    string accessKey;
    string secretKey;
    string sessionToken;
    DateTime expirationDate;
    try
    {
      LogFacade.InfoFormat4(StringTable.GetString913(), (object) SgSettings.AccountID, (object) SgSettings.Login);
      // A SoapException from the gateway is logged and wrapped in SecurityGatewayException; any
      // other exception is logged and rethrown unchanged.
      GetService().GetTempCredentials(out accessKey, out secretKey, out sessionToken, out expirationDate);
    }
    catch (SoapException ex)
    {
      LogFacade.Error3((object) StringTable.GetString914());
      throw new SecurityGatewayException(ex);
    }
    catch (Exception ex)
    {
      LogFacade.Error2((object) StringTable.GetString80(), ex);
      throw;
    }
    return (BaseCredentials) new TemporaryCredentials(sessionToken, accessKey, secretKey, expirationDate);
  }

  private ISGService GetService()
  {
    lock (serviceLock)
    {
      // Creation and return both happen inside the lock, so concurrent callers do not build or
      // swap the static service at the same time.
      if (settingsChanged)
      {
        if (SgSettings.UseWindowsAuthentication)
        {
            service = (ISGService)new CorporateSTSService(SgSettings);
        }
        else
        {
            service = WebServiceFactory.GetSG(SgSettings);
        }
      }
      return service;
    }
  }

  public SGSettings SgSettings
  {
    get
    {
      return sgSettings;
    }
    private set
    {
        // The flag is static, so setting it on any instance affects all of them. A new provider's
        // field starts null, so non-null settings passed to the constructor set it to true.
        settingsChanged = sgSettings != value;
        sgSettings = value;
    }
  }

  /// <summary>
  /// Returns null unless the current service is the Windows-authentication one.
  /// </summary>
  /// <summary>The gateway's home directories (GetHomeDirectories2).</summary>
  public string[] GetSgConfigurations()
  {
    return GetHomeDirectories2();
  }

  public string[] GetHomeDirectories2()
  {
    // Calling GetService here may build the gateway service as a side effect.
    CorporateSTSService corporateStsService = this.GetService() as CorporateSTSService;
    if (corporateStsService == null)
      return (string[]) null;
    return corporateStsService.GetHomeDirectories();
  }
}
