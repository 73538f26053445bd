// The storage transfer commands that OperationInfoTracker tells apart: downloads and uploads of S3,
// Glacier and Azure objects. No part of this program holds or creates them (the client library's
// transfer commands are the generic ones, and the drive's queued workers have no implementation),
// so the tracker meets none of them here and reports a queued command of any other class as
// OperationType.Unknown.
namespace TorbeRo.Client.Command.CommandTypes
{
    /// <summary>An S3 object download.</summary>
    public abstract class S3DownloadCommand : CommandBase
    {
        protected S3DownloadCommand(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>An S3 object upload.</summary>
    public abstract class S3UploadCommand : CommandBase
    {
        protected S3UploadCommand(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>A Glacier archive download.</summary>
    public abstract class GlacierDownloadCommand : CommandBase
    {
        protected GlacierDownloadCommand(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>A Glacier archive upload.</summary>
    public abstract class GlacierUploadCommand : CommandBase
    {
        protected GlacierUploadCommand(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>An Azure blob download.</summary>
    public abstract class AzureDownloadCommand : CommandBase
    {
        protected AzureDownloadCommand(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>An Azure blob upload.</summary>
    public abstract class AzureUploadCommand : CommandBase
    {
        protected AzureUploadCommand(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }
}
