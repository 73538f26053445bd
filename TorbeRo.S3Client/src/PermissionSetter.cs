/*
 * Grants a principal read permission on one object or object version. It reads the ACL, calls A on
 * it with the principal and the read permission name, and writes it back with SetObjectAcl.
 * ApplyPermission keeps the ACL it reads in a field. RetryPermission works on that same copy
 * without reading again, so it must be called after ApplyPermission.
 */
using App.Strings;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;

internal class PermissionSetter
{
  private readonly string bucketName;
  private readonly string objectName;
  private readonly string versionId;
  private readonly StorageClient client;
  private PrincipalGroups acl;
  private readonly ACLPrincipal principal;

  public PermissionSetter(
    string bucketName,
    string objectName,
    string versionId,
    StorageClient con,
    ACLPrincipal principal)
  {
      this.bucketName = bucketName;
      this.objectName = objectName;
      this.versionId = versionId;
      client = con;
      this.principal = principal;
  }

  public void ApplyPermission()
  {
      LogFacade.InfoFormat4(
        StringTable.GetString907(),
        (object) bucketName,
        (object) objectName);
    acl = client.ReadBucketAcl(bucketName, objectName, versionId);
    try
    {
      // A 403 from these two steps is logged as a warning and rethrown. A failure of the read
      // above is not caught here.
      acl.A(principal, AclConstants.AclPermissionNames.ReadPermission);
      client.SetObjectAcl(bucketName, objectName, versionId, acl);
    }
    catch (Status403Exception)
    {
      LogFacade.WarnFormat4(
        StringTable.GetString908(),
        (object) bucketName,
        (object) objectName);
      throw;
    }
  }

  public void RetryPermission()
  {
    LogFacade.InfoFormat4(
      StringTable.GetString909(),
      (object) bucketName,
      (object) objectName);
      acl.a(principal, AclConstants.AclPermissionNames.ReadPermission);
      client.SetObjectAcl(bucketName, objectName, versionId, acl);
  }
}
