/*
 * Saves HTTP headers for a web item. The constructor rejects null parameters and items that are
 * not IWebItem, stores the parameters in State, and seeds Headers from the parameters' headers.
 * Execute acts only when Root is a FileSource: it first merges the source file's own headers
 * according to KeepHeadersType, then calls SaveHeaders on Root.
 */
using System;

using TorbeRo.Base;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;

public class SaveHeadersCommand : CommandBase {
    public SaveHeadersCommand(FileSystemItem item, HeadersParameters parameters)
        : base(item, null) {
        CommandType     = CommandType.SaveHeaders;

        if (parameters == null) throw new ArgumentNullException("parameters");
        if (!(item is IWebItem)) throw new ArgumentException("FileSystemItem is not IWebItem");
        State
                        = parameters;

        SetHeaders(((HeadersParameters)Parameters).Headers);
    }

    protected new void GetEncryptionSettings() {
        if (((HeadersParameters)Parameters).Headers == null) return;

        // Example: the command holds {A:1} and the file holds {A:2, B:3}. MixNew gives {A:1, B:3},
        // MixAll gives {A:2, B:3}, and Overwrite keeps {A:1}.
        switch (((HeadersParameters)Parameters).Headers.KeepHeadersType) {
            case KeepHeadersType.MixNew:
                if (Source.IsFile) {
                    HttpHeaders itemHeaders = ((IWebItem)Source).Headers;
                    // When the command has no headers of its own, both Mix modes simply adopt the
                    // file's headers.
                    if (Headers == null) {
                        SetHeaders(itemHeaders);
                    }
                    else {
                        foreach (HttpFileHeader itemHeader in itemHeaders.Values) {
                            if (!Headers.ContainsKey(itemHeader.Name)) {
                                Headers.Add(itemHeader.Name, itemHeader);
                            }
                        }
                    }
                }
                break;
            case KeepHeadersType.MixAll:
                if (Source.IsFile) {
                    HttpHeaders itemHeaders = ((IWebItem)Source).Headers;
                    if (Headers == null) {
                        SetHeaders(itemHeaders);
                    }
                    else {
                        foreach (HttpFileHeader itemHeader in itemHeaders.Values) {
                            if (Headers.ContainsKey(itemHeader.Name)) {
                                Headers[itemHeader.Name] = itemHeader;
                            }
                            else {
                                Headers.Add(itemHeader.Name, itemHeader); 
                            }
                        }
                    }
                }
                break;
            case KeepHeadersType.Overwrite:
                break;
        }
    }
    protected override void Execute() {
        if (Root is FileSource) {
            // Must run before SaveHeaders so the merged set is what gets written.
            GetEncryptionSettings();
            ((IWebItem) Root).SaveHeaders(Headers, this);
        }
    }
}
