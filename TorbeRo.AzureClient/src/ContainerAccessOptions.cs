/*
 * A plain holder pairing a public access level with a policy id; the one-argument constructor
 * leaves PolicyId null, and the other stores its containerName argument as PolicyId.
 */
using TorbeRo.AzureClient.Security;

public class ContainerAccessOptions
{
    public ContainerPublicAccessType AccessLevel;
    public string PolicyId;

    public ContainerAccessOptions(ContainerPublicAccessType containerPublicAccess) : this(containerPublicAccess, null)
    {
    }

    public ContainerAccessOptions(ContainerPublicAccessType containerPublicAccess, string containerName)
    {
        this.AccessLevel = containerPublicAccess;
        this.PolicyId = containerName;
    }
}
