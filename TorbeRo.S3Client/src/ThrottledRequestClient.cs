/*
 * Every instance uses one static RequestThrottle as its pipeline, sized once from AdvancedOptions
 * when the type is first initialized.
 */
using TorbeRo.Base;
using TorbeRo.Client.Options;

public class ThrottledRequestClient : S3ClientBase
{
    public ThrottledRequestClient(S3Storage service, Fn<RequestOptions> isCancelled = null) :
        base(service, false, isCancelled)
    {
        Pipeline = _sharedThrottler;
    }

    private static RequestThrottle _sharedThrottler = new RequestThrottle(AdvancedOptions.Instance.RequestThrottlerNumRequests, AdvancedOptions.Instance.RequestThrottlerTimeFrameWidth);
}
