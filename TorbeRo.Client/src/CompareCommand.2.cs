/*
 * Classifies one left/right pair of files and reports the result to the CompareParameters through
 * FullMappedListItemCompare. When RootDataItem is set, that pair is classified as filtered,
 * quick-compared, fully compared, or present on one side only. Otherwise a non-root FileSource
 * Source is matched by relative path against the left items and compared, or reported as
 * right-only. With no Source, every entry in LeftMap is reported as left-only. The ProgressTracker
 * held in leftItem is initialized first and terminated in the finally block, whichever path
 * returns.
 */
using System;
using System.Data;
using System.Collections.Generic;

using TorbeRo.Base;
using TorbeRo.Client.Command;
using TorbeRo.Client.IO;
using TorbeRo.Client.Compare;

public class CompareCommand : CommandBase {

    /// <summary>
    /// Exposed through GetEncryptionSettings and set by SetLeftItem; Execute uses it only for
    /// progress start and end. rightItem is reachable only through GetUseCompression and
    /// SetRightItem.
    /// </summary>
    private ProgressTracker leftItem;
    private ProgressTracker rightItem;
    private CompareItemsData RootDataItem;

    public new ProgressTracker GetEncryptionSettings() {
        return leftItem;
    }

    public void SetLeftItem(ProgressTracker item) {
        leftItem = item;
    }

    public new ProgressTracker GetUseCompression() {
        return rightItem;
    }

    public void SetRightItem(ProgressTracker item) {
        rightItem = item;
    }

    public CompareCommand(FileSystemItem item, DestinationItem dest, CommandOptions parameters)
      : base(item, dest) {
        CommandType     = CommandType.Compare;
        
        CommandParameters = parameters;
    }

    /// <summary>
    /// Once RootDataItem is set, Execute always takes its first branch and returns without looking
    /// at Source.
    /// </summary>
    public CompareCommand(CompareItemsData rootDataItem, CommandOptions parameters)
      : this(null, null, parameters) {
        RootDataItem = rootDataItem;
    }

    protected override void Execute() {
        try {
            if (GetEncryptionSettings() != null) {
                GetEncryptionSettings().ProgressInitialize();
            }

            // The cast throws if CommandParameters is some other CommandOptions type. A null value
            // passes the cast and is caught by the check below.
            CompareParameters parms = (CompareParameters)CommandParameters;
            if (parms == null || parms.FormatParameters == null) {
                Log.Debug("FormatParameters has to be not null");
                return;
            }

            if (RootDataItem != null) {
                // Returns without reporting the item when neither the item's options nor the
                // format parameters ask for subfolders. The finally block still ends progress.
                if (!RootDataItem.Options.Recursive && !parms.FormatParameters.IncludeSubfolders) {
                    return;
                }
                // Filtering is checked first, so a filtered pair is never compared, even when both
                // files exist.
                if (RootSync.FilterItem(RootDataItem, parms.FormatParameters)) {
                    RootDataItem.CompareAction = CompareAction.Filtered;
                }
                else if (RootDataItem.Left.File != null && RootDataItem.Right.File != null) {
                    if (parms.FormatParameters.QuickSync) {
                        RootDataItem.CompareAction = RootSync.QuickCompare(RootDataItem.Left, RootDataItem.Right);
                    }
                    else {
                        // A preset action other than Unknown is kept and handed to Compare as it
                        // is.
                        if (RootDataItem.CompareAction == CompareAction.Unknown) {
                            RootDataItem.CompareAction = CompareAction.Equals;
                        }
                        // Compare returns the item that replaces RootDataItem, and that
                        // replacement is what gets reported below.
                        RootDataItem = RootSync.Compare(RootDataItem, parms.FormatParameters);
                    }
                }
                else if (RootDataItem.Left.File == null) {
                    // The boolean is true when the left file is missing and false when the right
                    // one is missing. The same convention is used in the Source and LeftMap
                    // branches.
                    RootDataItem.CompareAction = RootSync.ItemOnOneSide(RootDataItem, parms.FormatParameters, true);
                }
                else if (RootDataItem.Right.File == null) {
                    RootDataItem.CompareAction = RootSync.ItemOnOneSide(RootDataItem, parms.FormatParameters, false);
                }
                parms.FullMappedListItemCompare(RootDataItem);
                return;
            }

            if (Source != null) {
                // Root items and sources that are not FileSource fall through and report nothing.
                if (Source is FileSource && !((FileSource)Source).IsRoot) {
                    if (parms.FormatParameters.FolderRight == null) {
                        Log.Debug("Right folder has mto be not null");
                        return;
                    }
                    string RightFolderPath = parms.FormatParameters.FolderRight.GetPath();
                    // Example: right folder "C:\R" and source "C:\R\a\b.txt" give "\a\b.txt", then
                    // "a/b.txt" after the slash normalization and trim. Sources outside the right
                    // folder are skipped.
                    if (Source.GetPath().StartsWith(RightFolderPath)) {
                        string rPath = Source.GetPath().Substring(RightFolderPath.Length);
                        rPath = rPath.Replace('\\', '/').Trim('/');

                        int idx = rPath.LastIndexOf('/');
                        // For "a/b.txt", idx is 1 and parentKey is "a". A top-level name such as
                        // "b.txt" gets an empty parentKey.
                        string parentKey = (idx == -1) ? String.Empty : rPath.Substring(0, idx);
                        if (parms.HasLeftItem(rPath)) {
                            FileSource left = parms.GetLeftItem(rPath);

                            CompareEntry libLeft = new CompareEntry(parms.FormatParameters.FolderLeft, left);
                            CompareEntry libRight = new CompareEntry(parms.FormatParameters.FolderRight, (FileSource)Source);
                            if (parms.FormatParameters.QuickSync) {
                                parms.FullMappedListItemCompare(new CompareItemsData(libLeft, libRight, RootSync.QuickCompare(libLeft, libRight), parentKey));
                            }
                            else {
                                parms.FullMappedListItemCompare(RootSync.Compare(libLeft, libRight, parms.FormatParameters, parentKey));
                            }
                            parms.MarkAsProcessed(rPath);
                            // Adds 2 because the matched pair covers both sides. A right-only item
                            // adds 1.
                            parms.AddProcessedCount(2);
                        }
                        else {
                            CompareEntry libRight = new CompareEntry(parms.FormatParameters.FolderRight, (FileSource)Source);
                            CompareEntry libLeft = new CompareEntry(parms.FormatParameters.FolderLeft, null);
                            CompareItemsData data = new CompareItemsData(libLeft, libRight, CompareAction.None, parentKey);
                            data.CompareAction = RootSync.ItemOnOneSide(data, parms.FormatParameters, true);
                            parms.FullMappedListItemCompare(data);
                            parms.IncrementProcessedCount();
                        }
                        
                    }
                }
            }
            else {
                // Each pair's value is reported as the left file with a null right file, whatever
                // LeftMap holds when this command runs.
                Dictionary<string, FileSource> leftMap = parms.LeftMap;
                if (leftMap != null) {
                    foreach (KeyValuePair<string, FileSource> pair in leftMap) {
                        int idx = pair.Key.LastIndexOf('/');
                        String parentKey = (idx == -1) ? String.Empty : pair.Key.Substring(0, idx); 
                        CompareEntry libRight = new CompareEntry(parms.FormatParameters.FolderRight, null);
                        CompareEntry libLeft = new CompareEntry(parms.FormatParameters.FolderLeft, pair.Value);
                        CompareItemsData data = new CompareItemsData(libLeft, libRight, CompareAction.None, parentKey);
                        data.CompareAction = RootSync.ItemOnOneSide(data, parms.FormatParameters, false);
                        parms.FullMappedListItemCompare(data);
                        parms.IncrementProcessedCount();
                    }
                }
            }
        } finally {
            if (GetEncryptionSettings() != null) {
                GetEncryptionSettings().ProgressTerminate();
            }
        }
    }

}
