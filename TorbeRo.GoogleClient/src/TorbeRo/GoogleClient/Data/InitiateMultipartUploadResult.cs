/*
 * Serializable record of the bucket, key and upload id of a started multipart upload.
 */
using System;

namespace TorbeRo.GoogleClient.Data
{
    [Serializable]
    public class InitiateMultipartUploadResult
    {
        public string Bucket;
        public string Key;
        public string UploadId;
    }
}
