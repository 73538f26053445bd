/*
 * Binds an inline policy to an IAM group. CreateGroupPolicy writes the document to the service
 * before wrapping it. The three overrides route the base class's lazy load, save and delete
 * through the group-policy calls, each keyed by the parent group's name and the policy name.
 */
using TorbeRo.S3Client.IAM.Data;
using App.Strings;
using System;

public class GroupPolicy : PolicyEntity
{
    /// <summary>
    /// Hides the inherited string PolicyName, so in this class this.PolicyName.Name is the group's
    /// name and base.PolicyName is the policy's own name.
    /// </summary>
    public new IamGroup PolicyName
    {
        get { return (IamGroup)Parent; }
    }

    protected IamGroup Group
    {
        set { base.Parent = value; }
    }

    public GroupPolicy(IamClient client, string policyName, IamGroup group)
        : base(client, policyName, group)
    {
    }

    public static PolicyEntity CreateGroupPolicy(IamClient client, string policyName, string policyDocument, IamGroup group)
    {
        if (client == null)
        {
            throw new ArgumentNullException(StringTable.Lr());
        }

        if (group == null)
        {
            throw new ArgumentNullException(StringTable.LR());
        }

        client.PutGroupPolicy(group.Name, policyName, policyDocument);

        GroupPolicy policy = new GroupPolicy(client, policyName, group);
        // Seeding the document here means a later read of Document does not call LoadPolicy again.
        policy.Document = new TrackedValue(policyDocument);

        return policy;
    }

    protected override void DeletePolicy()
    {
        IamService.DeleteGroupPolicy(this.PolicyName.Name, base.PolicyName);
    }

    protected override void SavePolicy()
    {
        IamService.PutGroupPolicy(this.PolicyName.Name, base.PolicyName, Document.Value);
    }

    protected override void LoadPolicy()
    {
        GetGroupPolicyResult policyInfo = IamService.GetGroupPolicy(this.PolicyName.Name, base.PolicyName);
        base.PolicyName = policyInfo.PolicyName;
        this.Document = new TrackedValue(ByteFormatter.i(policyInfo.PolicyDocument));
    }
}
