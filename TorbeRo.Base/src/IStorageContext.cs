/*
 * Groups what configuration needs: the stored item, settings file, endpoint, bucket and region.
 */
using System;

public interface IStorageContext
{
    IStoredObject Item { get; }
    IWritableFile Settings { get; }
    Uri Endpoint { get; }
    string Bucket { get; }
    string Region { get; }
}
