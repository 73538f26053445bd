/// <summary>
/// Adds nothing to BlobCommand, so it behaves exactly as the base command does.
/// </summary>
public class DefaultCommand : TorbeRo.AzureClient.Command.BlobCommand
{
    public DefaultCommand()
    {
    }
}
