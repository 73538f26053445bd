/*
 * Builds an IAM client from stored S3 or Glacier credentials and exposes account-level IAM
 * operations. These cover listing and creating groups and users, reading a user and deriving the
 * account id from its ARN, and probing whether IAM can be used. Each listing follows the service's
 * marker across pages and wraps every raw record in an IamGroup or IamUser that shares this
 * manager's client. The constructor is private, so instances come only from Create.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Client.Options;

#nullable disable
public class IamManager
{
  private IamClient AWSClient;

  private IamManager(Settings settings, string accessKeyID, string secretAccessKey, bool forceGovCloudAccount)
  {
    if (accessKeyID == null)
      throw new ArgumentNullException(StringTable.CachedText1182());
    if (secretAccessKey == null)
      throw new ArgumentNullException(StringTable.CachedText1187());
    // The GovCloud flag selects which of two string-table values the client receives as its last
    // argument.
    string awsSecondName = forceGovCloudAccount ? StringTable.CachedText1188() : StringTable.GetString1073();
    this.AWSClient = new IamClient(settings, accessKeyID, secretAccessKey, awsSecondName);
  }

  /// <summary>
  /// Returns null for any settings type other than S3Settings or GlacierSettings. S3Settings is
  /// checked first, and Glacier settings are never treated as GovCloud.
  /// </summary>
  public static IamManager Create(Settings settings)
  {
    if (settings is S3Settings)
    {
      S3Settings s3Settings = settings as S3Settings;
      return new IamManager((Settings) s3Settings, ((S3SettingsBase) s3Settings).AWSKey, ((S3SettingsBase) s3Settings).AWSSecret, s3Settings.IsGovCloudAccount);
    }
    if (!(settings is GlacierSettings))
      return (IamManager) null;
    GlacierSettings glacierSettings = settings as GlacierSettings;
    return new IamManager((Settings) glacierSettings, glacierSettings.AWSKey, glacierSettings.AWSSecret, false);
  }

  public List<IamGroup> ListGroups() => this.ListGroups(StringTable.GetString4());

  public List<IamGroup> ListGroups(string userPath)
  {
    List<IamGroup> groupList = new List<IamGroup>();
    string marker = (string) null;
    TorbeRo.S3Client.IAM.Data.ListGroupsResult groupsResult;
    do
    {
      groupsResult = this.AWSClient.ListGroups(userPath, marker, -1);
      // A null page ends the loop early and returns the groups gathered so far.
      if (groupsResult != null)
      {
        marker = groupsResult.Marker;
        foreach (TorbeRo.S3Client.IAM.Data.Group group in groupsResult.Groups)
          groupList.Add(new IamGroup(this.AWSClient, group));
      }
      else
        break;
    }
    while (groupsResult.IsTruncated);
    return groupList;
  }

  public List<IamGroup> ListGroupsFiltered(string pathPrefix)
  {
    // Unlike ListGroups, a null argument is rejected before any request is sent.
    if (pathPrefix == null)
      throw new ArgumentNullException(StringTable.GetString1088());
    List<IamGroup> groupList = new List<IamGroup>();
    string marker = (string) null;
    TorbeRo.S3Client.IAM.Data.ListGroupsResult groupsResult;
    do
    {
      groupsResult = this.AWSClient.ListGroupsFiltered(pathPrefix, marker, -1);
      if (groupsResult != null)
      {
        marker = groupsResult.Marker;
        foreach (TorbeRo.S3Client.IAM.Data.Group group in groupsResult.Groups)
          groupList.Add(new IamGroup(this.AWSClient, group));
      }
      else
        break;
    }
    while (groupsResult.IsTruncated);
    return groupList;
  }

  public IamGroup GetGroup(string groupName, string newUserPath)
  {
    // Sends a create-group request with the given path and name and wraps the record that comes
    // back.
    TorbeRo.S3Client.IAM.Data.Group group = this.AWSClient.CreateGroup(newUserPath, groupName);
    return new IamGroup(this.AWSClient, group);
  }

  public List<IamUser> ListUsers() => this.ListUsers(StringTable.GetString4());

  public List<IamUser> ListUsers(string userPath)
  {
    List<IamUser> userList = new List<IamUser>();
    string marker = (string) null;
    TorbeRo.S3Client.IAM.Data.ListUsersResult listUsersResult;
    do
    {
      listUsersResult = this.AWSClient.ListUsers(userPath, marker, -1);
      if (listUsersResult != null)
      {
        marker = listUsersResult.Marker;
        foreach (TorbeRo.S3Client.IAM.Data.User user in listUsersResult.Users)
          userList.Add(new IamUser(this.AWSClient, user));
      }
      else
        break;
    }
    while (listUsersResult.IsTruncated);
    return userList;
  }

  public IamUser FindUser(string userName, string newUserPath)
  {
    // Sends a create-user request with the given path and name and wraps the returned record.
    return new IamUser(this.AWSClient, this.AWSClient.CreateUser(newUserPath, userName));
  }

  public string GetAccountId()
  {
    try
    {
      TorbeRo.S3Client.IAM.Data.User user = this.AWSClient.GetUser((string) null);
      // An ARN such as "arn:aws:iam::123456789012:user/x" splits on colons into six parts, and
      // part 4 is "123456789012".
      string[] strArray = user.Arn.Split(new char[1]
      {
        ':'
      });
      if (strArray.Length >= 6 && !string.IsNullOrEmpty(strArray[4]))
        return strArray[4];
      // An ARN with fewer than six parts or an empty account part is reported as an error that
      // includes the ARN.
      throw new Exception(string.Format(StringTable.CachedText1189(), (object) user.Arn));
    }
    catch
    {
      // Any failure, including the one above, is logged and then rethrown unchanged.
      LogFacade.Error3((object) StringTable.CachedText1190());
      throw;
    }
  }

  public string GetAccountLabel() => string.Format(StringTable.CachedText1191(), (object) this.GetAccountId());

  public IamUser GetCurrentUser() => this.GetUser((string) null);

  public bool HasIamAccess()
  {
    try
    {
      // When no error occurs, the result depends on whether the user's ARN ends with a suffix
      // taken from the string table.
      return !this.GetUser((string) null).GetArn().EndsWith(StringTable.CachedText1192());
    }
    catch (TorbeRo.S3Client.IAM.IamException ex)
    {
      // An AccessDenied error counts as having access and OptInRequired counts as not. Any other
      // IAM error, and any other exception, is logged and returns false.
      if (ex.Code == TorbeRo.S3Client.IAM.ErrorCode.AccessDenied)
        return true;
      if (ex.Code == TorbeRo.S3Client.IAM.ErrorCode.OptInRequired)
        return false;
      LogFacade.ErrorFormat5(StringTable.CachedText1193(), (object) ex.Message);
      return false;
    }
    catch (Exception ex)
    {
      LogFacade.Error2((object) StringTable.CachedText1194(), ex);
      return false;
    }
  }

  public IamUser GetUser(string accessKeyID)
  {
    // GetAccountId, GetCurrentUser and HasIamAccess all pass null here.
    return new IamUser(this.AWSClient, this.AWSClient.GetUser(accessKeyID));
  }
}
