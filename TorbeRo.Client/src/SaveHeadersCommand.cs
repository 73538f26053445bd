/*
 * Saves HTTP headers onto a web item after merging headers read from Settings into the command's
 * Headers, following the KeepHeaders mode of the SourceHolder's owner. The constructor rejects
 * null args and clients that are not IWebItem, stores the args, and attaches the owner read back
 * through Tag. Execute performs the merge and the save only when location is an IOFile.
 */
using System;

using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Base.HttpUtil;

public class SaveHeadersCommand : CommandBase
{
    public SaveHeadersCommand(CloudNode client, SourceHolder cmdArgs)
        : base(client, (StorageFolder)null)
    {
        if (cmdArgs == null)
        {
            throw new ArgumentNullException(Resources2.StringTable.GetString84());
        }
        if (!(client is IWebItem))
        {
            throw new ArgumentException(Resources2.StringTable.GetString180());
        }

        arguments = cmdArgs;
        Attach(((SourceHolder)Tag).GetOwner());
    }

    protected void Run()
    {
        if (((SourceHolder)Tag).GetOwner() == null)
        {
            return;
        }
        HeaderSet clientHeaders;
        // ResetAllApplyNew, and any value without a case, leaves Headers as they are.
        switch (((SourceHolder)Tag).GetOwner().GetKeepHeaders())
        {
            case KeepHeadersType.ResetAllApplyNew:
                break;
            case KeepHeadersType.KeepAllAddOnlyNew:
                // Merging happens only when Settings is a directory; for other items Headers stay
                // unchanged.
                if (!Settings.IsDirectory)
                {
                    break;
                }
                clientHeaders = ((IWebItem)Settings).Headers;
                // With no headers yet, the item's whole set is attached.
                if (Headers == null)
                {
                    Attach(clientHeaders);
                    break;
                }
                // Existing names win. Example: Headers {A:1} and item headers {A:2, B:3} give
                // {A:1, B:3}.
                foreach (HttpFileHeader clientHeader in clientHeaders.Values)
                {
                    if (!Headers.ContainsKey(clientHeader.Name))
                    {
                        Headers.Add(clientHeader.Name, clientHeader);
                    }
                }
                break;
            case KeepHeadersType.KeepAllOverwrite:
                if (!Settings.IsDirectory)
                {
                    break;
                }
                clientHeaders = ((IWebItem)Settings).Headers;
                if (Headers == null)
                {
                    Attach(clientHeaders);
                    break;
                }
                // Item headers win: the same inputs give {A:2, B:3}.
                foreach (HttpFileHeader clientHeader in clientHeaders.Values)
                {
                    if (Headers.ContainsKey(clientHeader.Name))
                    {
                        Headers[clientHeader.Name] = clientHeader;
                    }
                    else
                    {
                        Headers.Add(clientHeader.Name, clientHeader);
                    }
                }
                break;
        }
    }

    protected override void Execute()
    {
        if (location is IOFile)
        {
            Run();
            ((IWebItem)location).SaveHeaders(Headers, this);
        }
    }


    public override CommandType CommandKind()
    {
        return global::TorbeRo.Client.Command.CommandType.SaveHeaders;
    }
}
