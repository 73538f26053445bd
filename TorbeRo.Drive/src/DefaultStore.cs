/*
 * Supplies the request objects that StoreBase asks for through its Get* factory methods, and every
 * such override returns this instance. Each factory method builds a command context from the path,
 * the cached folder as path translator and the folder's storage connection. It then wraps that
 * context in a command bound to the folder's session. The commands are returned without being run:
 * StoreBase hands them to RequestScheduler and reads their completion events. The folder given at
 * construction is the single source of storage, session and path translation for all of them.
 */
using System;
using App.Text;

/// <summary>
/// Store that serves all requests by commands against the cached folder
/// </summary>
internal partial class DefaultStore : StoreBase, IEventSubscriber, IStatusSourceFactory, IMetadataReader, IRequestFactory, IUploader, IItemFinder, IChunkWriterFactory, IItemLocator, IDriveClientFactory
{
  private CachedFolder _folder;

  /// <summary>
  /// The base constructor runs first and already calls Provider.ApplyOptions with this instance,
  /// before _folder is assigned below.
  /// </summary>
  public DefaultStore(CachedFolder folder, IAccountService cacheItems, ICacheClient provider)
    : base(cacheItems, provider)
  {
    if (folder == null)
      throw new ArgumentNullException(Resources.StringTable.GetString1());

    _folder = folder;
  }

  /// <summary>
  /// Has the same signature as StoreBase.EnumerateItems and so hides it: a call through a
  /// DefaultStore reference builds this listing command, while one through a StoreBase reference
  /// reads the cache. The path goes through the CommandContext view and the filter through
  /// WaitableContext's own SetPath.
  /// </summary>
  public ITransferEvents EnumerateItems(string path, string filter)
  {
    var context = new WaitableContext();
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    ((CommandContext)context).SetPath(path);
    ((CommandContext)context).SetPathResolver((IPathTranslator)_folder);
    context.SetPath(filter);
    var command = new ListCommand(_folder.GetSession(), context);
    return command;
  }

  protected override IEventSubscriber GetReader()
  {
    return this;
  }

  /// <summary>
  /// Hides StoreBase.GetResource in the same way; StoreBase.ResolveItem reaches this one through
  /// GetWriter and reads the resolved item from the command's refreshed event.
  /// </summary>
  public IStatusEvents GetResource(string path)
  {
    var context = new PathContext();
    context.SetConnection(_folder.GetStorage());
    context.SetPath(path);
    context.SetPathResolver((IPathTranslator)_folder);
    var command = new ResolvePathCommand(_folder.GetSession(), context);
    return command;
  }

  protected override IStatusSourceFactory GetWriter()
  {
    return this;
  }

  protected override IMetadataReader GetOperations()
  {
    return this;
  }

  public override IRequestFactory GetCreator()
  {
    return this;
  }

  public override IUploader GetQuery()
  {
    return this;
  }

  public override IItemFinder GetDeleter()
  {
    return this;
  }

  public override IChunkWriterFactory GetLister()
  {
    return this;
  }

  protected override IDriveClientFactory GetMover()
  {
    return this;
  }

  /// <summary>
  /// Also hides StoreBase.OpenReader; StoreBase.DeleteItem reaches this one through GetOperations
  /// and runs the returned command before it changes the cache.
  /// </summary>
  public FileItem OpenReader(string path)
  {
    var context = new ExistingItemContext();
    context.SetPath(path);
    context.SetPathResolver((IPathTranslator)_folder);
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    var command = new ItemVisitCommand(_folder.GetSession(), context);
    return command;
  }

  /// <summary>
  /// StoreBase.RemoveAsync runs the delete command built here and clears cached entries only after
  /// it succeeds.
  /// </summary>
  public IDeleteRequest ReadShareInfo(string path)
  {
    var context = new ExistingItemContext();
    context.SetPath(path);
    context.SetPathResolver((IPathTranslator)_folder);
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    var command = new DeleteCommand(_folder.GetSession(), context);
    return command;
  }

  public IUploadOperation SubmitUpload(string path, IFileEntry entry)
  {
    var context = new UploadContext();
    ((CommandContext)context).SetPath(path);
    ((CommandContext)context).SetPathResolver((IPathTranslator)_folder);
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    context.SetSource(entry);
    var command = new UploadCommand(_folder.GetSession(), context);
    return command;
  }

  public IDownloadOperation StartUpload(string path, IDocumentSource source)
  {
    var context = new LocalFileContext();
    ((CommandContext)context).SetPath(path);
    ((CommandContext)context).SetPathResolver((IPathTranslator)_folder);
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    context.SetDestination(source);
    var command = new DownloadCommand(_folder.GetSession(), context);
    return command;
  }

  public IDriveItem FindItem(string path)
  {
    var context = new CommandContext();
    context.SetPath(path);
    context.SetPathResolver((IPathTranslator)_folder);
    context.SetConnection(_folder.GetStorage());
    var command = new FolderListCommand(_folder.GetSession(), context);
    return command;
  }

  public IChunkWriter CreateWriter(string path)
  {
    // Sequential read stream over the encoded path.
    var stream = new SequentialReader(_folder.GetStorage(), _folder.EncodePath(path));
    return stream;
  }

  protected override IItemLocator GetAccessor()
  {
    return this;
  }

  /// <summary>
  /// StoreBase.Exists runs this command only when no folder entry for the path is cached, and takes
  /// its answer from the completion event.
  /// </summary>
  public IItemChangeNotifier LocateItem(string path)
  {
    var context = new CommandContext();
    context.SetPath(path);
    context.SetPathResolver((IPathTranslator)_folder);
    context.SetConnection(_folder.GetStorage());
    var command = new FolderEmptyCheckCommand(_folder.GetSession(), context);
    return command;
  }

  /// <summary>
  /// The source is set through the CommandContext view and the target through RemoteItemContext's
  /// own SetPath; StoreBase.Move runs the result as its rename.
  /// </summary>
  public INamedItem GetItemInfo(string source, string target)
  {
    var context = new RemoteItemContext();
    ((CommandContext)context).SetPath(source);
    ((CommandContext)context).SetPathResolver((IPathTranslator)_folder);
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    context.SetPath(target);
    var command = new RenameCommand(_folder.GetSession(), context);
    return command;
  }

  /// <summary>
  /// Built like GetItemInfo but with a folder move command; StoreBase.CopyItem runs it when the
  /// rename cannot be done in the cache alone.
  /// </summary>
  public IDriveNotifier GetNotifier(string source, string target)
  {
    var context = new RemoteItemContext();
    ((CommandContext)context).SetPath(source);
    ((CommandContext)context).SetPathResolver((IPathTranslator)_folder);
    ((CommandContext)context).SetConnection(_folder.GetStorage());
    context.SetPath(target);
    var command = new MoveFolderCommand(_folder.GetSession(), context);
    return command;
  }
}
