/*
 * Turns virtual device COM failures into a typed exception whose Kind exposes the failure code as
 * an ErrorCode. Callers catch COMException around device calls and throw what Wrap returns.
 * BufferedComStream.Read then checks Kind to end the stream quietly on VD_E_ABORTINPROGRESS or
 * VD_E_CLOSE and rethrows any other code. The message is chosen by GetMessage while the base
 * constructor runs, before HResult is assigned.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Virtual device error class descendant.
/// </summary>
public class ErrorCodeException : COMException
{
    /// <summary>
    /// Get the error code.
    /// </summary>
    public ErrorCode Kind
    {
        // The cast reads back the code that the constructor copied from the wrapped failure into
        // HResult.
        get { return (ErrorCode)HResult; }
    }

    /// <summary>
    /// Initializes a new instance of the failure.
    /// </summary>
    /// <param name="ex">Original failure.</param>
    public ErrorCodeException(COMException ex)
        : base(GetMessage(ex.ErrorCode), ex)
    {
        // Copying the code here is what lets Kind match the wrapped failure; the base constructor
        // is not given the code itself.
        HResult = ex.ErrorCode;
    }
    #region Helpers
    /// <summary>
    /// Wrap a virtual device failure; other failures are returned as they are.
    /// </summary>
    /// <param name="ex">Original failure.</param>
    /// <returns>Failure to throw.</returns>
    public static COMException Wrap(COMException ex)
    {
        // The mask keeps only the top 16 bits. For example, 0x80770003 masks to 0x80770000 and is
        // wrapped, while 0x80004005 masks to 0x80000000 and is returned unchanged.
        if ((ex.ErrorCode & 0xffff0000) == 0x80770000)
        {
            return new ErrorCodeException(ex);
        }

        return ex;
    }

    /// <summary>
    /// Get message by its ID.
    /// </summary>
    /// <param name="errorCode">Error code</param>
    /// <returns>Message</returns>
    private static string GetMessage(int errorCode)
    {
        string message;

        // The int code is cast to ErrorCode, so the switch matches only the listed members.
        switch ((ErrorCode)errorCode)
        {
            case global::ErrorCode.VD_E_NOTSUPPORTED:
                message = Localization.Messages.STR_MSG_11;
                break;
            case global::ErrorCode.VD_E_MEMORY:
                message = Localization.Messages.STR_MSG_12;
                break;
            case global::ErrorCode.VD_E_UNEXPECTED:
                message = Localization.Messages.STR_MSG_13;
                break;
            case global::ErrorCode.VD_E_PROTOCOL:
                message = Localization.Messages.STR_MSG_14;
                break;
            case global::ErrorCode.VD_E_INVALID:
                message = Localization.Messages.STR_MSG_15;
                break;
            case global::ErrorCode.VD_E_TIMEOUT:
                message = Localization.Messages.STR_MSG_16;
                break;
            case global::ErrorCode.VD_E_BUSY:
                message = Localization.Messages.STR_MSG_17;
                break;
            case global::ErrorCode.VD_E_CLOSE:
                message = Localization.Messages.STR_MSG_18;
                break;
            case global::ErrorCode.VD_E_FILE_UNEXPECTED_SIZE:
                message = Localization.Messages.STR_MSG_19;
                break;
            case global::ErrorCode.VD_E_IO:
                message = Localization.Messages.STR_MSG_20;
                break;
            case global::ErrorCode.VD_E_NETWORK_BUFFER_SIZE_INVALID:
                message = Localization.Messages.STR_MSG_21;
                break;
            case global::ErrorCode.VD_E_ABORTINPROGRESS:
                message = Localization.Messages.STR_MSG_22;
                break;
            case global::ErrorCode.VD_E_NETWORK_FAILURE:
                message = Localization.Messages.STR_MSG_23;
                break;
            default:
                // Any code with no case of its own gets a generic message with the numeric code
                // formatted in.
                message = string.Format(Localization.Messages.STR_MSG_24, errorCode);
                break;
        }

        return message;
    }
    #endregion
}
