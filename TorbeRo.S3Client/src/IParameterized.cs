/// <summary>
/// A request of the signing clients (S3 signature version 4, STS, Glacier): a ServiceRequest whose
/// query string can be set. The query goes out after the path, so it is kept in the request's
/// second prefix with its leading '?'.
/// </summary>
internal abstract class IParameterized : ServiceRequest
{
    /// <summary>
    /// The query string as it follows the path: empty, or starting with '?'. A value given without
    /// the '?' gets it.
    /// </summary>
    public string Query
    {
        get { return Prefix ?? string.Empty; }
        set { Prefix = string.IsNullOrEmpty(value) ? null : value[0] == '?' ? value : "?" + value; }
    }
}
