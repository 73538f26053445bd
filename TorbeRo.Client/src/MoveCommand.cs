/*
 * Moves a node to a folder and reports its progress in bytes. Execute and Run both wait for the
 * holder's header counter to reach zero before transferring or removing. Both then decrement the
 * provider counter in a finally block. Status must be an ActiveOperationHolder, or the cast in
 * either method throws.
 */
using System;

using TorbeRo.Client.Command;

public class MoveCommand : CommandBase
{
    private long? totalBytes;


    public MoveCommand(CloudNode source, StorageFolder destination, OperationParams parameters) : base(source, destination)

    {

        // A null parameters value falls back to the destination item state's CreateSyncArgs.
        SetStatus(parameters ?? destination.GetItemState().CreateSyncArgs());

        if (!(source is IOFile))

        {

            // Sources that are not files start at zero, so TotalBytes returns that and never
            // computes a size for them.
            totalBytes = 0L;

        }

    }


    protected override void Execute()

    {

        // The move waits for the header counter before the transfer, and the provider counter is
        // always released afterwards, even when the transfer throws.
        ActiveOperationHolder holder = (ActiveOperationHolder)Status;

        try
        {

            Logger.Write(Resources2.StringTable.GetString124(), Settings, holder.Header());

            if (holder.Header() != null)

            {

                // The transfer starts only after the header counter has dropped to zero.
                holder.Header().WaitForZero();

            }

            Logger.Write(Resources2.StringTable.GetString125(), Settings, holder.Header());

            location.TransferWith(target, null, this);

            // After a successful transfer the total is set to zero, so TotalBytes and Offset then
            // report 0.
            totalBytes = 0L;
        }

        finally

        {

            if (holder.Provider() != null)
            {

                Logger.Write(Resources2.StringTable.GetString126(), Settings, holder.Provider());

                // Because this sits in finally, the provider counter is released even if the wait
                // or the transfer throws.
                holder.Provider().Decrement();

            }

        }

    }


    /// <summary>
    /// Removal is wrapped in the same counter handling as Execute.
    /// </summary>
    protected void Run()

    {

        ActiveOperationHolder holder = (ActiveOperationHolder)Status;

        try

        {

            if (holder.Header() != null)

            {

                holder.Header().WaitForZero();

            }

            // This follows the same wait-then-release pattern as Execute, but without logging.
            location.RemoveWith(this);

        }

        finally

        {

            if (holder.Provider() != null)

            {

                holder.Provider().Decrement();

            }

        }

    }


    public override bool IsReadOnly()

    {

        return true;

    }



    #region Reporting specific



    public override long TotalBytes() // bytes to move

    {

        if (!totalBytes.HasValue)

        {

            // The size is computed lazily once and cached. The cast throws if Settings is not an
            // IOFile.
            totalBytes = ((IOFile)Settings).GetBaseSize();

        }

        return totalBytes.Value;

    }


    public override long Offset() // bytes moved

    {

        // Returning the total means progress always reads as complete, for example 500 of 500.
        return TotalBytes();

    }



    public override CommandType CommandKind() // command type

    {

        return CommandType.Move;

    }


    public override Boolean IsEnabled()

    {

        // The command is disabled when the source location is a folder.
        if (location is StorageFolder)

            return false;

        return true;

    }

    #endregion

}
