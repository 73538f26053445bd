/*
 * Wraps the per-object failures of a multi-object delete in one exception, whose Message is
 * rebuilt on every read from the exception's own copy of the error list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TorbeRo.S3Client.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;

public class DeleteObjectsException : ClientLibException
{
    private List<DeletedObjectError> errors;

    public List<DeletedObjectError> Errors
    {
        get { return errors; }
        private set { errors = value; }
    }

    /// <summary>
    /// Copying the list means later changes to the caller's list do not show in Errors. The message
    /// text comes from the Message override below.
    /// </summary>
    public DeleteObjectsException(List<DeletedObjectError> errors): base(null)
    {
        Errors = new List<DeletedObjectError>(errors);
    }


    public override string Message 
    { 
        get { 
            StringBuilder msg = new StringBuilder();
            msg.AppendFormat(Resources.strDeleteMultipleMessage, Errors.Count);
            foreach (DeletedObjectError objErr in Errors)
            {
                msg.AppendFormat(Resources.strDeleteMultipleKey, objErr.Key, objErr.Code);
                msg.AppendLine();
            }
            return msg.ToString();
        }
    }


}
