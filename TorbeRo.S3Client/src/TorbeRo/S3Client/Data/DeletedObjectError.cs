/*
 * A failed batch-delete entry, carrying the error code and message.
 */
using System;

namespace TorbeRo.S3Client.Data
{
  [Serializable]
  public class DeletedObjectError : MultiDeleteObject
  {
    public string Code { get; set; }
    public string Message { get; set; }
  }
}
