/*
 * Translates client errors into the drive's ErrorFactory errors by type, tested in a fixed order.
 * The six types in the first test become access denied; 404, 500, timeout, invalid bucket name and
 * bucket-not-empty each map to their own error. Null returns null, and anything else is wrapped by
 * UnconvertedError.Wrap.
 */
using System;
using TorbeRo.Base.Exceptions;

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
            return ErrorFactory.AccessDenied();
        }
        if (error is TorbeRo.Base.Exceptions.Status404Exception)
        {
            return ErrorFactory.FileNotFound();
        }
        if (error is TorbeRo.Base.Exceptions.Status500Exception)
        {
            return ErrorFactory.ServerError();
        }
        if (error is TimeoutException)
        {
            return ErrorFactory.Timeout();
        }
        if (error is InvalidBucketNameException)
        {
            return ErrorFactory.InvalidName();
        }
        if (error is BucketNotEmptyException)
        {
            return ErrorFactory.FolderNotEmpty();
        }
        return UnconvertedError.Wrap(error);
    }
}
