/// <summary>
/// Kinds the file and folder classes of this part declare themselves as. No member is called
/// through them; code only tests an item against them.
/// </summary>
public interface IFileItem { }

public interface FileInfoBase { }

public interface IItemSink { }

public interface IDownloadable { }

public interface IMetadataStorage { }
