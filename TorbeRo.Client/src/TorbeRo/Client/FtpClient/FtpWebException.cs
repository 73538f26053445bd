using System;
using System.Reflection;
using System.Net;
using TorbeRo.Client.FtpClient.Properties;

namespace TorbeRo.Client.FtpClient
{
  /// <summary>
  /// Implements exceptions for the FtpWebRequests.
  /// </summary>
  [Obfuscation(ApplyToMembers = false)]
  public class FtpWebException : WebException
  {
    private WebResponse response;
    private WebExceptionStatus status;
    private WebException innerException;
    
    /// <summary>
    /// Returns the response of the server exception this exception wraps.
    /// Hides the inherited <see cref="WebException.Response" /> property.
    /// </summary>
    public new WebResponse Response
    {
      get
      {
        return this.response;
      }
      protected set
      {
        this.response = value;
      }
    }

    /// <summary>
    /// Returns the status of the response.
    /// </summary>
    public new WebExceptionStatus Status
    {
      get
      {
        return this.status;
      }
      protected set
      {
        this.status = value;
      }
    }
    
    /// <summary>
    /// Serializes exception data
    /// </summary>
    [System.Security.Permissions.SecurityPermissionAttribute(
      System.Security.Permissions.SecurityAction.LinkDemand, 
      Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(
      System.Runtime.Serialization.SerializationInfo info, 
      System.Runtime.Serialization.StreamingContext context)
    {
      // When wrapping a server exception, its data is serialized in place of this wrapper's, so
      // the wrapper's own message is not written.
      if (this.innerException != null)
      {
        this.innerException.GetObjectData(info, context);
      }
      else
      {
        base.GetObjectData(info, context);
      }
    }

    /// <summary>
    /// Basic constructor
    /// </summary>
    public FtpWebException() : base()
    {
    }

    /// <summary>
    /// Contructor from base exception
    /// </summary>
    /// <param name="serverException">Server exception</param>
    public FtpWebException(WebException serverException)
      : this(serverException, null)
    {
    }

    /// <summary>
    /// Constructor from operation and server exception
    /// </summary>
    /// <param name="serverException">Server exception</param>
    /// <param name="operation">The operation</param>
    public FtpWebException(WebException serverException, string operation)
      : base(GetErrorMessage(serverException, operation), 
      serverException)
    {
      // Kept separately so serialization can delegate to the wrapped exception instead of this
      // wrapper.
      this.innerException = serverException;
      // Copies the wrapped response because the new Response property hides the base one, which
      // this constructor never sets.
      this.response =  (innerException == null) ? null : innerException.Response;
      this.status = (innerException == null) ? base.Status : innerException.Status;
    }

    /// <summary>
    /// Get full error message from base exception and operation
    /// </summary>
    /// <param name="serverException">Server exception</param>
    /// <param name="operation">Operation</param>
    private static string GetErrorMessage(WebException serverException, 
      string operation)
    {
      var errorMessage = String.Empty;

      // Only FTP responses carry a status description and address; any other or missing response
      // falls back to the plain exception message.
      var response = serverException.Response as FtpWebResponse;
      if (response == null)
      {
        errorMessage = serverException.Message;
      }
      else
      {
        var serverError = response.StatusDescription;
        if (String.IsNullOrEmpty(serverError))
        {
          // An empty server reply would leave the message blank, so the exception text stands in.
          serverError = serverException.Message;
        }
        if (!String.IsNullOrEmpty(operation))
        {
          errorMessage = String.Format(FtpClientResources.strFtpWebExceptionMessage, operation, 
            serverError, response.ResponseUri);
        }
        else
        {
          // Used when no operation is given, so the message carries no empty operation slot.
          errorMessage = String.Format(FtpClientResources.strFtpWebExceptionMessageNoOperation, 
            serverError, response.ResponseUri);
        }
      }
      return errorMessage;
    }
  }
}
