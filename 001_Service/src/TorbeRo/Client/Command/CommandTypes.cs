// The storage transfer commands that OperationInfoTracker tells apart: downloads and uploads of S3,
// Glacier and Azure objects. No part of this program holds or creates them (the client library's
// transfer commands are the generic ones, and the drive's queued workers have no implementation),
// so the tracker meets none of them here and reports a queued command of any other class as
// OperationType.Unknown.
namespace TorbeRo.Client.Command.CommandTypes
{
    /// <summary>An S3 object download.</summary>
    public abstract class BB : CommandBase
    {
        protected BB(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>An S3 object upload.</summary>
    public abstract class Ba : CommandBase
    {
        protected Ba(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>A Glacier archive download.</summary>
    public abstract class az : CommandBase
    {
        protected az(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>A Glacier archive upload.</summary>
    public abstract class Bd : CommandBase
    {
        protected Bd(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>An Azure blob download.</summary>
    public abstract class BA : CommandBase
    {
        protected BA(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }

    /// <summary>An Azure blob upload.</summary>
    public abstract class Bc : CommandBase
    {
        protected Bc(CloudNode source, StorageFolder destination) : base(source, destination)
        {
        }
    }
}
