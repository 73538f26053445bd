using System;
using TorbeRo.Base.Exceptions;

/// <summary>
/// Translates remote service exceptions into file-system errors. A null input returns null. Auth
/// and signature failures map to the access-denied error, and HTTP 404 to not-found.
/// </summary>
internal class ExceptionMapper
{
    public static System.Exception Map(System.Exception error)
    {
        if (error == null)
        {
            return null;
        }
        if (error is TorbeRo.Base.Exceptions.Status403Exception || error is TorbeRo.Base.Exceptions.AccessDeniedException || error is TorbeRo.Base.Exceptions.InvalidAccessKeyIdException || error is TorbeRo.Base.Exceptions.RequestTooSkewedException || error is TorbeRo.Base.Exceptions.SignatureDoesNotMatchException || error is TorbeRo.Base.Exceptions.NotSignedUpException)
        {
            return C.A();
        }
        if (error is TorbeRo.Base.Exceptions.Status404Exception)
        {
            return C.F();
        }
        if (error is TorbeRo.Base.Exceptions.Status500Exception)
        {
            return C.M();
        }
        if (error is TimeoutException)
        {
            return C.k();
        }
        if (error is InvalidBucketNameException)
        {
            return C.H();
        }
        if (error is BucketNotEmptyException)
        {
            return C.Q();
        }
        // Everything not listed above falls through to the generic wrapper.
        return f.A(error);
    }
}
