/*
 * Mutable pair of a CloudClientACL and a HeaderSet, both stored by the constructor through the
 * public setters and replaceable later; null values are stored without checks.
 */
using TorbeRo.Client.Security;

public class AclContext {
    private CloudClientACL m_acl;

    private HeaderSet m_context;

    public AclContext(CloudClientACL _ACL, HeaderSet _Acc) {
        this.SetAcl(_ACL);
        this.SetContext(_Acc);
    }

    public CloudClientACL GetAcl() {
        return this.m_acl;
    }

    public void SetAcl(CloudClientACL value) {
        this.m_acl = value;
    }

    public HeaderSet GetContext() {
        return this.m_context;
    }

    public void SetContext(HeaderSet value) {
        this.m_context = value;
    }
}
