/*
 * Serializable record of the location, bucket, key and ETag of a finished multipart upload.
 */
using System;

namespace TorbeRo.GoogleClient.Data
{
    [Serializable]
    public class CompleteMultipartUploadResult
    {
        public string Location;
        public string Bucket;
        public string Key;
        public string ETag;
    }
}
