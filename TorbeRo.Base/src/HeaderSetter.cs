using System.Net;
using System.Reflection;

/// <summary>
/// Wrapper around WebHeaderCollection, providing an interface to manually set
/// restricted headers.
/// </summary>
public class HeaderSetter
{

    public HeaderSetter(HttpWebRequest _Request)
    {

        this.request = _Request;
        // The lookup runs once per instance and reaches a non-public member of
        // WebHeaderCollection. If the framework lacks that method, the field stays null and every
        // SetHeader call fails.
        this.addWithoutValidateMethod = typeof(WebHeaderCollection).GetMethod("AddWithoutValidate", BindingFlags.Instance | BindingFlags.NonPublic);
    }

    /// <summary>
    /// Add a header value - deep inside, `AddWithoutValidate` is called
    /// to skip restricted header checks.
    /// </summary>
    public void SetHeader(string headerName, string headerValue)
    {
        // This skips the restricted-header check that the Headers indexer applies, so a header the
        // indexer would reject can still be added.
        this.addWithoutValidateMethod.Invoke(this.request.Headers, new object[] { headerName, headerValue });
    }

    private HttpWebRequest request;

    /// <summary>
    /// Hold reflection data for WebHeaderCollection;
    /// `AddWithoutValidate` method for adding restricted headers.
    /// </summary>
    private MethodInfo addWithoutValidateMethod;
}
