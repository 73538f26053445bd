/*
 * Keeps one shared factory instance that CreateSyncArgs returns, and builds commands by sending
 * Copy requests to the node's item state and all other types to the base executor.
 * CanUseParallelDownload separately checks whether a node qualifies for a parallel download.
 */
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;

public class CopyCommandFactory : CommandExecutor

{

    private static CopyCommandFactory instance;


    static CopyCommandFactory()

    {

        // The static constructor runs before any static member is first used, so CreateSyncArgs
        // always returns this instance.
        SetInstance(new CopyCommandFactory());

    }


    public static new CopyCommandFactory CreateSyncArgs()

    {

        return instance;

    }


    private static void SetInstance(CopyCommandFactory value)

    {

        instance = value;

    }


    public CopyCommandFactory()

    {

    }


    protected override UserResponseHandler CreateResponse()

    {

        return new UserResponseHandler();

    }


    public override ICloudObject BuildCommand(CloudNode node, StorageFolder folder, OperationParams parameters, CommandType type, object tag)

    {

        switch (type)

        {

            case CommandType.Copy:

                // The object from node.GetItemState() builds the copy command.
                return node.GetItemState().CreateCopyCommand(node, folder, parameters);

        }

        return base.BuildCommand(node, folder, parameters, type, tag);

    }



    public static bool CanUseParallelDownload(CloudNode node)

    {

        IOFile file = node as IOFile;

        IRangeStreamSource rangeSource = file as IRangeStreamSource;

        // The null check comes first so later calls are guarded. Every condition must hold,
        // including a size of at least two minimum chunks: a 4 MB chunk minimum needs at least 8
        // MB.
        return file != null && rangeSource != null && file.CanDownloadInParallel() && !(file is LocalFile) &&

               ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.UseParallelDownload && file.GetBaseSize() >= ClientEnvironment.Instance().GetGlobalOptions().AdvancedOptions.MinDownloadChunkSize*2L &&

               AdvancedOptions.Instance.ThreadCount > 1;

    }

}
