/*
 * Contract for adjusting an HttpWebRequest before it is sent, given a ClientRequest value.
 */
#region

using System.Net;

#endregion

public interface IRequestPreparer
{
    void Prepare(HttpWebRequest request, ClientRequest style);
}
