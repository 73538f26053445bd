/*
 * Compares files for one pair, for one right-side file, or for the left-side items still pending,
 * and hands each result to the options' Callback. Run first waits on Filter if one is set, then
 * picks one path. If a ComparePair came through the constructor, that pair is compared. Otherwise,
 * if Source is a non-folder FileItem, it is matched by relative path against PendingItems.
 * Otherwise, every remaining pending entry is reported as present only on the left. Matched
 * entries are removed from the pending set, and Selection is set in a finally block on every exit.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Base;
using TorbeRo.Client.Command;
using TorbeRo.Client.Compare;

/// <summary>
/// Generic comparison command.
/// </summary>
public class CompareCommand : BaseCommand
{
    /// <summary>
    /// Pair given to the second constructor; Run compares it instead of Source or the pending
    /// items, and a full compare may replace it with Compare's result.
    /// </summary>
    private ComparePair comparison;

    /// <summary>
    /// Run waits on this before doing any work, so the comparison can be held until another command
    /// signals.
    /// </summary>
    private CommandSignal filter;

    /// <summary>
    /// Set in Run's finally block, so it fires after early returns and exceptions too.
    /// </summary>
    private CommandSignal selection;

    /// <summary>
    /// Gets or sets the signal waited for before comparing.
    /// </summary>
    public CommandSignal Filter
    {
        get { return this.filter; }
        set { this.filter = value; }
    }

    /// <summary>
    /// Gets or sets the signal raised when the command finishes.
    /// </summary>
    public CommandSignal Selection
    {
        get { return this.selection; }
        set { this.selection = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompareCommand"/> class.
    /// </summary>
    /// <param name="queue">Queue.</param>
    /// <param name="proxy">Proxy.</param>
    /// <param name="parameters">Parameters.</param>
    public CompareCommand(CommandQueue queue, CommandProxy proxy, CommandOptions parameters) : base(queue, proxy)
    {
        this.CommandType = TorbeRo.Client.Command.CommandType.Compare;
        this.CommandParameters = parameters;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompareCommand"/> class.
    /// </summary>
    /// <param name="pair">Compare pair.</param>
    /// <param name="parameters">Parameters.</param>
    public CompareCommand(ComparePair pair, CommandOptions parameters) : this(null, null, parameters)
    {
        // The chained constructor passes a null queue and proxy; only the pair and the parameters
        // are kept.
        this.comparison = pair;
    }

    /// <summary>
    /// Executes command.
    /// </summary>
    protected override void Run()
    {
        try
        {
            // The wait sits inside the try, so Selection is still set if waiting throws.
            if (this.Filter != null)
            {
                this.Filter.Wait();
            }

            // A direct cast, so parameters of another options type throw here; the finally block
            // still sets Selection.
            CompareOptions parameters = (CompareOptions)this.CommandParameters;
            if (parameters == null || parameters.Settings == null)
            {
                Logger.Warning(Local.NothingToDo);
                return;
            }

            if (this.comparison != null)
            {
                // A non-root pair is dropped with no callback unless IncludeSubfolders is on.
                if (!this.comparison.Scope.IsRoot)
                {
                    if (!parameters.Settings.IncludeSubfolders)
                    {
                        return;
                    }
                }

                // The filter check runs before any comparison; a filtered pair is not compared but
                // still reaches the callback.
                if (CompareHelper.IsFiltered(this.comparison, parameters.Settings))
                {
                    this.comparison.Action = CompareAction.Filtered;
                }
                else if (this.comparison.Left.Item != null && this.comparison.Right.Item != null)
                {
                    if (parameters.Settings.QuickSync)
                    {
                        this.comparison.Action = CompareHelper.QuickCompare(this.comparison.Left, this.comparison.Right);
                    }
                    else
                    {
                        // A pair whose action is None starts as Equals before the full compare; an
                        // action that is already set is passed through unchanged.
                        if (this.comparison.Action == CompareAction.None)
                        {
                            this.comparison.Action = CompareAction.Equals;
                        }

                        this.comparison = CompareHelper.Compare(this.comparison, parameters.Settings);
                    }
                }
                else if (this.comparison.Left.Item == null)
                {
                    // If both sides are null, this branch is taken, with true as the flag.
                    this.comparison.Action = CompareHelper.GetAction(this.comparison, parameters.Settings, true);
                }
                else if (this.comparison.Right.Item == null)
                {
                    this.comparison.Action = CompareHelper.GetAction(this.comparison, parameters.Settings, false);
                }

                parameters.Callback(this.comparison);
            }
            else if (this.Source != null)
            {
                // A folder, or a source that is not a FileItem, produces no callback and no
                // progress.
                if (this.Source is FileItem && !((FileItem)this.Source).IsFolder)
                {
                    if (parameters.Settings.FolderRight == null)
                    {
                        Logger.Warning(Local.ProvideComparedFolder);
                        return;
                    }

                    string root = parameters.Settings.FolderRight.FullPath;
                    // If the source is not under the right folder's path, nothing is reported for
                    // it.
                    if (this.Source.FullPath.StartsWith(root))
                    {
                        // Makes source object path relative to target object path.
                        string path = this.Source.FullPath.Substring(root.Length);
                        // Example: with root "C:\R" and source "C:\R\a\b.txt", the path becomes
                        // "a/b.txt", index is 1 and folder is "a"; a top-level file gives index -1
                        // and an empty folder.
                        path = path.Replace('\\', '/').Trim('/');
                        int index = path.LastIndexOf('/');
                        string folder = index == -1 ? string.Empty : path.Substring(0, index);

                        if (parameters.ContainsItem(path))
                        {
                            FileItem left = parameters.GetItem(path);
                            // The variable right is built from FolderLeft and the pending item,
                            // and it goes first in the pair.
                            CompareItem right = new CompareItem(parameters.Settings.FolderLeft, left);
                            CompareItem source = new CompareItem(parameters.Settings.FolderRight, (FileItem)this.Source);
                            if (parameters.Settings.QuickSync)
                            {
                                parameters.Callback(new ComparePair(right, source, CompareHelper.QuickCompare(right, source), folder));
                            }
                            else
                            {
                                parameters.Callback(CompareHelper.Compare(right, source, parameters.Settings, folder));
                            }

                            // Removing the key keeps the final pending pass from reporting this
                            // item again as left-only; progress grows by 2 because the left and
                            // right items are both accounted for.
                            parameters.RemoveItem(path);
                            parameters.AddProgress(2);
                        }
                        else
                        {
                            // No pending match means a right-only item; the left side gets a null
                            // item, and GetAction gets true, as when the left side is missing.
                            CompareItem source = new CompareItem(parameters.Settings.FolderRight, (FileItem)this.Source);
                            CompareItem destination = new CompareItem(parameters.Settings.FolderLeft, null);
                            ComparePair pair = new ComparePair(destination, source, CompareAction.None, folder);
                            pair.Action = CompareHelper.GetAction(pair, parameters.Settings, true);
                            parameters.Callback(pair);
                            parameters.IncrementProgress();
                        }
                    }
                }
            }
            else
            {
                // When PendingItems is null, nothing is reported.
                IDictionary<string, FileItem> sources = parameters.PendingItems;
                if (sources != null)
                {
                    foreach (KeyValuePair<string, FileItem> pair in sources)
                    {
                        int index = pair.Key.LastIndexOf('/');
                        // Keys are already slash-separated relative paths; for example,
                        // "a/b/c.txt" gives folder "a/b".
                        string folder = index == -1 ? string.Empty : pair.Key.Substring(0, index);
                        CompareItem source = new CompareItem(parameters.Settings.FolderRight, null);
                        CompareItem destination = new CompareItem(parameters.Settings.FolderLeft, pair.Value);
                        ComparePair difference = new ComparePair(destination, source, CompareAction.None, folder);
                        difference.Action = CompareHelper.GetAction(difference, parameters.Settings, false);

                        parameters.Callback(difference);
                        parameters.IncrementProgress();
                    }
                }
            }
        }
        finally
        {
            if (this.Selection != null)
            {
                // Setting this on every exit means code waiting on Selection is released even when
                // Run returns early or throws.
                this.Selection.Set();
            }
        }
    }
}
