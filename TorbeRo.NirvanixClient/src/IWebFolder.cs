/*
 * Adds to the web item contract a way to obtain a CloudFolder.
 */
using TorbeRo.Client.IO;

public interface IWebFolder : IWebItem {
    CloudFolder GetBucketFolder();
}
