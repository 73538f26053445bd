/*
 * Builds ComparisonSession results for a folder sync and passes each one to the progress sink of
 * the SyncProgress held as Status. It works in one of three modes. A session given to the
 * constructor has its Comparison decided. A non-link IOFile in Settings is matched by relative
 * path against the left entries held in the SyncProgress. With neither, each left entry still held
 * is reported as missing on the right. Execute first waits for the counter returned by Run to
 * reach zero, and on exit decrements the counter returned by Reset, so shared PendingCounters can
 * order these commands.
 */
using System;
using System.Collections.Generic;

using TorbeRo.Client.Command;
using TorbeRo.Client.Compare;
using TorbeRo.Client.IO;

public class CompareCommand : CommandBase {
    private ComparisonSession m_data;
    private PendingCounter m_syncCounter;
    private PendingCounter m_completionCounter;

    public PendingCounter Run() {
        return this.m_syncCounter;
    }

    public void SetSyncCounter(PendingCounter value) {
        this.m_syncCounter = value;
    }

    public PendingCounter Reset() {
        return this.m_completionCounter;
    }

    public void SetCompletionCounter(PendingCounter value) {
        this.m_completionCounter = value;
    }

    public CompareCommand(CloudNode client, StorageFolder parent, OperationParams args)
        : base(client, parent) {
        this.SetStatus(args);
    }

    public CompareCommand(ComparisonSession data, OperationParams args)
        : this(null, null, args) {
        this.m_data = data;
    }

    protected override void Execute() {
        try {
            // With no counter set, work starts at once; otherwise this blocks until other work has
            // brought the count to zero.
            if (this.Run() != null) {
                this.Run().WaitForZero();
            }

            // A Status of another type throws InvalidCastException here; a null Status casts to
            // null and is caught by the check below, which logs and returns.
            SyncProgress compareArg = (SyncProgress)this.Status;
            if (compareArg == null || compareArg.Settings() == null) {
                Logger.Error(Resources2.StringTable.GetString181());
                return;
            }

            if (this.m_data != null) {
                // An item below the top folder is skipped unless subfolders are included.
                if (!this.m_data.Listing.IsEmpty() && !compareArg.Settings().IncludeSubfolders) {
                    return;
                }

                // Filtered items are marked and reported without comparing their sides.
                if (CompareHelper.IsFiltered(this.m_data, compareArg.Settings())) {
                    this.m_data.Comparison = CompareAction.Filtered;
                }
                else {
                    // Both sides exist. Under QuickSync only the two states are compared;
                    // otherwise a None result becomes Equals first, and the session returned by
                    // ApplyCompareRules is the one kept and reported.
                    if (this.m_data.Left.Target() != null && this.m_data.Right.Target() != null) {
                        if (compareArg.Settings().QuickSync) {
                            this.m_data.Comparison = CompareHelper.CompareStates(this.m_data.Left, this.m_data.Right);
                        }
                        else {
                            if (this.m_data.Comparison == CompareAction.None) {
                                this.m_data.Comparison = CompareAction.Equals;
                            }

                            this.m_data = CompareHelper.ApplyCompareRules(this.m_data, compareArg.Settings());
                        }
                    }
                    else if (this.m_data.Left.Target() == null) {
                        // This branch is also taken when both targets are null. The bool tells
                        // GetCompareAction which side is missing: true for a missing left, as in
                        // the right-only case below, and false for a missing right.
                        this.m_data.Comparison = CompareHelper.GetCompareAction(this.m_data, compareArg.Settings(), true);
                    }
                    else if (this.m_data.Right.Target() == null) {
                        this.m_data.Comparison = CompareHelper.GetCompareAction(this.m_data, compareArg.Settings(), false);
                    }
                }

                // Filtered and compared sessions are reported alike; only the subfolder check
                // above returns without reporting.
                compareArg.ProgressSink()(this.m_data);
            }
            else {
                Dictionary<string, IOFile> dirLeft;
                string rootPath;
                string relativePath;
                int index;
                string path;
                if (this.Settings != null) {
                    // Links, and Settings of other types, report nothing, though the finally block
                    // still runs.
                    if (this.Settings is IOFile && !((IOFile)this.Settings).IsLink()) {
                        if (compareArg.Settings().FolderRight == null) {
                            Logger.Error(Resources2.StringTable.GetString182());
                            return;
                        }

                        rootPath = compareArg.Settings().FolderRight.FullPath;
                        // Files outside FolderRight's path are ignored. Example: root C:\R and
                        // file C:\R\a\b.txt give relative path a/b.txt and path a; file C:\R\x
                        // gives x and an empty path.
                        if (this.Settings.FullPath.StartsWith(rootPath)) {
                            relativePath = this.Settings.FullPath.Substring(rootPath.Length);
                            relativePath = relativePath.Replace('\\', '/').Trim('/');
                            index = relativePath.LastIndexOf('/');
                            path = index == -1 ? string.Empty : relativePath.Substring(0, index);
                            // A left entry under the same relative path means both sides exist.
                            if (compareArg.ContainsEntry(relativePath)) {
                                FileState compareData = new FileState(compareArg.Settings().FolderLeft, compareArg.GetEntry(relativePath));
                                FileState compareDataRight = new FileState(compareArg.Settings().FolderRight, (IOFile)this.Settings);
                                ComparisonSession result;
                                if (compareArg.Settings().QuickSync) {
                                    result = new ComparisonSession(compareData, compareDataRight, CompareHelper.CompareStates(compareData, compareDataRight), path);
                                }
                                else {
                                    result = CompareHelper.CreateEqualItem(compareData, compareDataRight, compareArg.Settings(), path);
                                }

                                compareArg.ProgressSink()(result);
                                // Removing the entry keeps the final pass from reporting this file
                                // as left-only; 2 counts both sides, while one-sided results count
                                // 1.
                                compareArg.RemoveEntry(relativePath);
                                compareArg.AddProcessed(2);
                            }
                            else {
                                FileState compareDataRight = new FileState(compareArg.Settings().FolderRight, (IOFile)this.Settings);
                                FileState compareData = new FileState(compareArg.Settings().FolderLeft, null);

                                // Right-only case: the session starts as None, and
                                // GetCompareAction decides it with the missing-left flag.
                                ComparisonSession result = new ComparisonSession(compareData, compareDataRight, CompareAction.None, path);
                                result.Comparison = CompareHelper.GetCompareAction(result, compareArg.Settings(), true);
                                
                                compareArg.ProgressSink()(result);
                                compareArg.IncrementProcessed();
                            }
                        }
                    }
                } else {
                    // With no Settings, each entry still held, keyed by relative path, becomes a
                    // left-only result; a null dictionary reports nothing.
                    dirLeft = compareArg.Entries();
                    if (dirLeft != null) {
                        foreach (KeyValuePair<string, IOFile> el in dirLeft) {
                            int index1 = el.Key.LastIndexOf('/');
                            string path1 = index1 == -1 ? string.Empty : el.Key.Substring(0, index1);
                            FileState compareDataRight = new FileState(compareArg.Settings().FolderRight, null);
                            FileState compareData = new FileState(compareArg.Settings().FolderLeft, el.Value);

                            ComparisonSession result = new ComparisonSession(compareData, compareDataRight, CompareAction.None, path1);
                            result.Comparison = CompareHelper.GetCompareAction(result, compareArg.Settings(), false);
                            
                            compareArg.ProgressSink()(result);
                            compareArg.IncrementProcessed();
                        }
                    }
                }
            }
        }
        finally {
            // Runs on every return and exception, so the counter drops even after an early exit.
            if (this.Reset() != null) {
                this.Reset().Decrement();
            }
        }
    }


    public override CommandType CommandKind() {
        return TorbeRo.Client.Command.CommandType.Compare;
    }

    public override bool IsEnabled() {
        return false;
    }
}
