using System;
using System.Collections.Generic;
using System.IO;
using App.Strings;
using TorbeRo.Client.Options;

public abstract class GlacierClientSettings : StorageProviderBase {
  private GlacierClient service1;
  private Dictionary<StorageKey2, StorageClassInfo> tierTypeDictionary;
  private ItemFactory storageType;

  protected GlacierClientSettings(TorbeRo.Client.Options.GlacierSettings settings, bool useTask) {
    SetSettings(settings);

    // useTask selects the chunked client; otherwise the plain one is used.
    if (useTask) {
      service1 = new ChunkedGlacierClient(this, settings.AWSKey, settings.AWSSecret);
    } else {
      service1 = new GlacierClient(this, settings.AWSKey, settings.AWSSecret);
    }

    ItemFactory sType;
    if (!Settings2.GetGlacierOptions().FlatMode) {
      sType = AlternateItemFactory.Instance;
    } else {
      sType = DefaultItemFactory.Instance;
    }

    SetPathStrategy(sType);
  }

  protected GlacierClientSettings(TorbeRo.Client.Options.GlacierSettings settings)
    : this(settings, false) {
  }

  public GlacierClient GetClient() {
    return service1;
  }

  public Dictionary<StorageKey2, StorageClassInfo> GetEntries() {
    return tierTypeDictionary;
  }

  protected void SetEntries(Dictionary<StorageKey2, StorageClassInfo> value) {
    tierTypeDictionary = value;
  }

  protected override StorageFolder CreateRootFolder() {
    return new GlacierRootEntry(this);
  }

  /// <summary>The regions of the account and their endpoint entries (GetEntries).</summary>
  public Dictionary<StorageKey2, StorageClassInfo> a() {
    return GetEntries();
  }

  /// <summary>The region table, as the account kinds fill it.</summary>
  protected Dictionary<StorageKey2, StorageClassInfo> LocationConstraints {
    get { return GetEntries(); }
    set { SetEntries(value); }
  }

  /// <summary>The storage tiers of an account with tiers instead of regions: the same table.</summary>
  protected Dictionary<StorageKey2, StorageClassInfo> StorageClasses {
    get { return GetEntries(); }
    set { SetEntries(value); }
  }

  /// <summary>The client of the account (GetClient).</summary>
  public GlacierClient CreateClient() {
    return GetClient();
  }

  /// <summary>The folder at the path, made when create is set and it is missing.</summary>
  public StorageFolder FindFolder(string path, bool create) {
    return OpenPath(path, create);
  }

  public override StorageFolder GetFolderByPath(string path) {
    return OpenPath(path, false);
  }

  /// <summary>The archive at the path (FindFile).</summary>
  public ArchiveRecord A(string path) {
    return FindFile(path);
  }

  public override IOFile FindItem(string path) {
    ArchiveRecord record = FindFile(path);
    if (record == null) {
      throw new FileNotFoundException(StringTable.GetString1611(), path);
    }
    return record;
  }

  public ItemFactory GetPathStrategy() {
    return storageType;
  }

  private void SetPathStrategy(ItemFactory value) {
    storageType = value;
  }

  public ArchiveRecord FindFile(string path) {
    int num = path.LastIndexOf(base.GetSettings().DefaultPathDelimiter);

    // Paths need a folder part, so a missing delimiter (-1) or one only at the start (0) throws.
    if (num <= 0) {
      throw new ArgumentException(string.Format(StringTable.ResourceString531(), path));
    }

    string str2 = path.Substring(0, num);
    ArchiveRecordContext context = (ArchiveRecordContext)FindFolder(str2, false);
    string name = path.Substring(num + 1);
    ArchiveRecord result = null;

    // Searches only the direct children of the folder; with no break the last record whose
    // name matches is returned, and null if none does.
    foreach (ArchiveRecord record in context.GetItems((string)null, SearchOption.TopDirectoryOnly, true)) {
      if (record.GetName() == name) {
        result = record;
      }
    }

    return result;
  }

  public override IOFile ResolveItem(string path, bool create) {
    int num = path.LastIndexOf(base.GetSettings().DefaultPathDelimiter);

    if (num <= 0) {
      throw new ArgumentException(string.Format(StringTable.ResourceString531(), path));
    }

    string str2 = path.Substring(0, num);
    VaultItem node = (VaultItem)FindFolder(str2, create);
    string name = path.Substring(num + 1);
    ArchiveRecord result = null;

    // With create set, a new child is made without looking for an existing one of that name.
    if (create) {
      result = (ArchiveRecord)node.CreateChild(name);
    } else {
      // Only direct children are checked; the last match wins, and null means none.
      foreach (ArchiveRecord record in node.GetFiles(null)) {
        if (record.GetName() == name) {
          result = record;
        }
      }
    }

    return result;
  }
}
