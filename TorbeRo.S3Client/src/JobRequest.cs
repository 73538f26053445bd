/// <summary>
/// Operation parameters that carry only a job ID.
/// </summary>
public class JobRequest : OperationParams
{
    private string jobId;
    public string JobId
    {
        get { return jobId; }
        set { jobId = value; }
    }
}
