/*
 * Holds one container public access level behind a getter and setter, starting at the enum's
 * default.
 */
using TorbeRo.AzureClient.Security;

public class ContainerAccessPolicy
{
    private ContainerPublicAccessType accessLevel;

    public ContainerPublicAccessType GetAccessLevel()
    {
        return this.accessLevel;
    }

    public void SetAccessLevel(ContainerPublicAccessType value)
    {
        this.accessLevel = value;
    }
}
