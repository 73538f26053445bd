using System;
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client;
using TorbeRo.Client.IO;
using TorbeRo.S3Client.Exceptions;

/// <summary>
/// The listing that fills a folder's entries, and the header and distribution members the folder
/// classes call.
/// </summary>
public partial class CloudFolder
{
  /// <summary>
  /// Fills the folder's entries. At the account root the buckets are listed; in a bucket the keys
  /// under the folder's prefix, page by page through MergeListing (with the delimiter, so sub
  /// folders come as common prefixes) or MergeListingFlat (flat: every key under the prefix). A
  /// missing bucket leaves the folder empty and marked not found.
  /// </summary>
  private void Init(bool reload, bool flat, string pattern, CancelToken state)
  {
    EnsureEntries();
    NotFound = false;
    SetBusy(true);
    try
    {
      StorageClient client = GetS3Client();
      if (ObjectType == ObjectType.VirtualRoot)
      {
        foreach (BucketInfo info in client.GetAccountDetails().Buckets)
        {
          string name = info.GetBucketName();
          if (Entries.ContainsKey(name))
            continue;
          BucketItem bucket = new BucketItem(GetSession(), name);
          bucket._parent = this;
          bucket._modified = info.GetCreatedUtc();
          Entries.Add(name, bucket);
          FolderCount++;
        }
      }
      else
      {
        TransferOptions options = new TransferOptions(pattern, SearchType.WildcardSymbol);
        if (flat)
          client.ListAllObjectsWithFilter(BucketName, Prefix, null, MergeListingFlat, options, state);
        else
          client.ListAllObjectsWithFilter(BucketName, Prefix, StringTable.GetString4(), MergeListing, options, state);
      }
      listed = true;
    }
    catch (ContainerDoesNotExistException)
    {
      NotFound = true;
    }
    catch (Status404Exception)
    {
      NotFound = true;
    }
    finally
    {
      SetBusy(false);
      _isActual = true;
    }
  }

  /// <summary>Reads the bucket's CloudFront distributions into it (BucketItem's Load and Refresh).</summary>
  internal void LoadDistributions()
  {
    BucketItem bucket = this as BucketItem;
    if (bucket == null)
      return;
    string origin = string.Format(StringTable.GetString276(), BucketName);
    Dictionary<string, RuleResult> map = new Dictionary<string, RuleResult>();
    foreach (ListEntry entry in ListCloudFrontDistributions().Values)
    {
      if (entry.GetOrigin() != null && ((ElementBase)entry.GetOrigin()).GetName() == origin)
        map.Add(entry.GetId(), new RuleResult(entry));
    }
    bucket.DistributionMap = map;
    List<DistributionConfig2> configs = new List<DistributionConfig2>();
    foreach (DistributionConfig2 config in ListDistributionConfigs())
    {
      if (config.Origins == null || config.Origins.Items == null)
        continue;
      foreach (Origin item in config.Origins.Items)
      {
        if (item.BaseDomainName == BucketName)
        {
          configs.Add(config);
          break;
        }
      }
    }
    bucket.DistributionConfigs = configs;
  }

  /// <summary>A folder keeps no headers of its own: an empty set.</summary>
  public HeaderSet Headers
  {
    get { return new HeaderSet(); }
  }

  /// <summary>Saves the headers on every file of the folder (listed first when needed).</summary>
  public void SaveHeaders(HeaderSet headers, ResumableRangeTracker sync)
  {
    foreach (ArchiveObject file in GetFiles(null, System.IO.SearchOption.TopDirectoryOnly))
    {
      S3FileItem s3File = file as S3FileItem;
      if (s3File != null)
        s3File.SaveHeaders(headers, sync);
    }
  }

  public void HandleDateModifyHeader(ref CaseInsensitiveDictionary headers, DateTime dateModify)
  {
    PathHelper.A(ref headers, dateModify, CustomModifyDateHeaderName);
  }
}
