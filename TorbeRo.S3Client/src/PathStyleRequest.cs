using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Options;

/// <summary>
/// The request style is read from the account settings on every access, so a later settings change
/// takes effect without recreating this object.
/// </summary>
internal class PathStyleRequest : S3ClientBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PathStyleRequest"/> class.
	/// </summary>
	public PathStyleRequest(S3Storage storage, bool secure, Fn<RequestOptions> streamOpener = null)
		: base(storage, secure, streamOpener)
	{
	}

	protected override bool UsesVirtualHostedStyle()
	{
			var settings = (S3SettingsBase)((StorageProviderBase)Account).GetSettings();
			return settings.RequestStyle == RequestStyle.VHost;
	}
}
