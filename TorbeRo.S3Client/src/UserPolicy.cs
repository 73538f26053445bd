using System;
using TorbeRo.S3Client.IAM.Data;

/// <summary>
/// Policy attached to an IAM user.
/// </summary>
public class UserPolicy : PolicyEntity
{
    /// <summary>
    /// The user is stored as the base entity's Parent, so this cast only holds while Parent is
    /// always set through this property or the constructor.
    /// </summary>
    public IamUser User
    {
        get { return (IamUser)Parent; }
        protected set { Parent = value; }
    }

    public UserPolicy(IamClient client, string policyName, IamUser user)
        : base(client, policyName, user)
    {
    }

    /// <summary>
    /// Creates a new instance of UserPolicy object
    /// </summary>
    /// <param name="client">The client object</param>
    /// <param name="policyName">Name of the policy</param>
    /// <param name="policyDocument">Policy document</param>
    /// <param name="user">The user the policy belongs to</param>
    /// <returns>created UserPolicy object</returns>
    public static PolicyEntity Create(IamClient client, string policyName, string policyDocument, IamUser user)
    {
        if (client == null)
            throw new ArgumentNullException("client");

        // A null user would fail on user.Name in the service call below, so it is rejected
        // before any service call.
        if (user == null)
            throw new ArgumentNullException("ps");

        // The policy is stored before the object is built, so no policy object exists for a
        // document the service rejects.
        client.PutUserPolicy(user.Name, policyName, policyDocument);

        UserPolicy result = new UserPolicy(client, policyName, user);
        result.Document = new TrackedValue(policyDocument);

        return result;
    }

    protected override void DeletePolicy()
    {
        IamService.DeleteUserPolicy(User.Name, PolicyName);
    }

    protected override void SavePolicy()
    {
        IamService.PutUserPolicy(User.Name, PolicyName, Document.Value);
    }

    protected override void LoadPolicy()
    {
        GetUserPolicyResult result = IamService.GetUserPolicy(User.Name, PolicyName);
        PolicyName = result.PolicyName;
        // The service returns the document URL-encoded; it is decoded here so the tracked original
        // matches what the user edits and what SavePolicy sends back.
        Document = new TrackedValue(ByteFormatter.UrlDecode(result.PolicyDocument));
    }
}
