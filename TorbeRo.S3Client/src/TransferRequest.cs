/*
 * Parameters for a CloudFront update: S3Settings, a distribution config and optional
 * DistributionSummary2 options, all set only by the constructors. With options present,
 * TypedCommand sends only the options, as an origin access update; without them it updates the
 * cache policy from the config.
 */
using TorbeRo.Client.Options;

public class TransferRequest : OperationParams
{
	private DistributionConfigBase m_Source;
	private S3Settings m_Settings;
	private DistributionSummary2 m_Options;

	public DistributionConfigBase GetSource()
	{
		return m_Source;
	}

	private void SetSource(DistributionConfigBase source)
	{
		m_Source = source;
	}

	public S3Settings GetSettings()
	{
		return m_Settings;
	}

	private void SetSettings(S3Settings settings)
	{
		m_Settings = settings;
	}

	public DistributionSummary2 GetOptions()
	{
		return m_Options;
	}

	private void SetOptions(DistributionSummary2 options)
	{
		m_Options = options;
	}

	public TransferRequest(S3Settings settings, DistributionConfigBase source)
	{
		SetSource(source);
		SetSettings(settings);
	}

	public TransferRequest(S3Settings settings, DistributionConfigBase source, DistributionSummary2 options)
		: this(settings, source)
	{
		SetOptions(options);
	}
}
