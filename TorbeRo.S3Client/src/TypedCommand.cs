/*
 * Runs with a TransferRequest cast from its argument and reports whatever command type its creator
 * gave it. A null options value selects the cache policy update from the config; otherwise only
 * the options are sent, as an origin access update.
 */
using TorbeRo.Client.Command;

/// <summary>
/// Sends a CloudFront configuration update.
/// </summary>
public class TypedCommand : S3CommandBase
{
	private readonly CommandType m_CommandType;

	public TypedCommand(CloudNode item, IParentItem parent, CommandType commandType)
		: base(item, parent)
	{
		m_CommandType = commandType;
	}

	public TypedCommand(object state, CommandType commandType)
		: base(state)
	{
		m_CommandType = commandType;
	}

	protected override void Execute()
	{
		TransferRequest request = (TransferRequest)GetArgument();
		DistributionConfigBase config = request.GetSource();
		CloudFrontApi api = S3ClientFactory.CreateSigner(request.GetSettings());
		if (request.GetOptions() == null)
		{
			api.UpdateCachePolicy(config);
			return;
		}
		api.UpdateOriginAccessRequest(request.GetOptions());
	}

	public override CommandType GetCommandType()
	{
		return m_CommandType;
	}
}
