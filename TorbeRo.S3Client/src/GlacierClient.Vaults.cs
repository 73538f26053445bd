using DataReader = JsonObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using App.Strings;
using TorbeRo.Base;
using TorbeRo.Base.Json;
using TorbeRo.S3Client.Glacier.Jobs;

/// <summary>
/// The vault and job listings of the client and the start of an archive's retrieval. Lists come
/// in pages: each reply carries the marker of the next page, and the last one none.
/// </summary>
public partial class GlacierClient
{
    /// <summary>
    /// The vaults of the region, from the marker on (all of them for none), as folders of the
    /// account.
    /// </summary>
    public virtual IEnumerable<ArchiveRecordContext> ListVaults(StorageKey2 vaultRegion, string marker, int limit, CancelToken callback)
    {
        List<ArchiveRecordContext> vaults = new List<ArchiveRecordContext>();
        do
        {
            DataReader page = GetPage(vaultRegion, StringTable.GetString991().TrimEnd('/'), marker, limit, null, callback);
            JsonArray list = page.Contains("VaultList") ? page.Get<JsonArray>("VaultList") : null;
            if (list != null)
            {
                foreach (object item in list)
                {
                    DataReader vault = (DataReader)item;
                    vaults.Add(new ArchiveRecordContext(m_generalOptions, vaultRegion, vault.Get<string>("VaultName"), ReadDate(vault, "LastInventoryDate")));
                }
            }
            marker = page.Contains(StringTable.GetString290()) ? page.Get<string>(StringTable.GetString290()) : null;
        }
        while (marker != null);
        return vaults;
    }

    /// <summary>
    /// The jobs of the vault, from the marker on; a status or completion given keeps only the jobs
    /// that have it.
    /// </summary>
    public virtual IEnumerable<GlacierJob> ListJobs(StorageKey2 vaultRegion, string vaultName, string marker, int? limit, GlacierJobStatus? status, bool? completed, CancelToken callback)
    {
        if (string.IsNullOrEmpty(vaultName))
        {
            throw new ArgumentNullException(StringTable.GetString989());
        }

        List<GlacierJob> jobs = new List<GlacierJob>();
        SortedDictionary<string, string> filter = new SortedDictionary<string, string>(StringComparer.Ordinal);
        if (status.HasValue)
        {
            filter.Add("statuscode", status.Value.ToString());
        }
        if (completed.HasValue)
        {
            filter.Add("completed", completed.Value ? "true" : "false");
        }
        do
        {
            DataReader page = GetPage(vaultRegion, StringTable.GetString991() + vaultName + StringTable.GetString992().TrimEnd('/'), marker, limit ?? 0, filter, callback);
            JsonArray list = page.Contains("JobList") ? page.Get<JsonArray>("JobList") : null;
            if (list != null)
            {
                foreach (object item in list)
                {
                    jobs.Add(GlacierJob.Create((DataReader)item, true));
                }
            }
            marker = page.Contains(StringTable.GetString290()) ? page.Get<string>(StringTable.GetString290()) : null;
        }
        while (marker != null);
        return jobs;
    }

    /// <summary>Asks the vault to make the whole archive available for download (a retrieval job).</summary>
    public virtual void Restore(StorageKey2 vaultRegion, string vaultName, string archiveId, CancelToken callback)
    {
        TextPair job = InitiateMultipartUpload(vaultRegion, vaultName, ArchiveDescription.ForArchive(archiveId, null, null, null), callback);
        LogFacade.InfoFormat3(StringTable.GetString1013(), job.Secondary(), vaultName, archiveId);
    }

    /// <summary>One page of a listing: a GET of the path with the marker, limit and filter as query.</summary>
    private DataReader GetPage(StorageKey2 vaultRegion, string uri, string marker, int limit, IDictionary<string, string> filter, CancelToken callback)
    {
        QueryBuilder dict = new QueryBuilder(true);
        dict.A(new Fn<string, string>(ByteFormatter.IdentityText));

        GlacierRequest request = new GlacierRequest(m_generalOptions.a()[vaultRegion]);
        if (marker != null)
        {
            dict.A(StringTable.Go(), marker);
            request.b().Add(StringTable.GetString1017() + SigV4Signer.UriEncode(marker, true));
        }
        if (limit > 0)
        {
            dict.A(StringTable.GetString1018(), limit, false);
            request.b().Add(StringTable.GetString1019() + SigV4Signer.UriEncode(limit.ToString(CultureInfo.InvariantCulture), true));
        }
        if (filter != null)
        {
            foreach (KeyValuePair<string, string> pair in filter)
            {
                dict.A(pair.Key, pair.Value);
                request.b().Add(pair.Key + "=" + SigV4Signer.UriEncode(pair.Value, true));
            }
        }
        request.b().Sort(string.CompareOrdinal);

        request.Query = dict.a();
        request.SetMethod(FormatValidator.AllowedVerb1);
        request.SetResource(uri);
        request.A(m_generalOptions.a()[vaultRegion].B());
        request.SetCancelable(callback);

        using (HttpResponseWrapper response = IssueAwsRequest(request))
        using (TextReader reader = new StreamReader(new BufferedStream(response.GetResponseStream())))
        using (JsonReader json = new JsonReader(reader))
        {
            return new DataReader(json);
        }
    }

    private static DateTime? ReadDate(DataReader data, string name)
    {
        if (!data.Contains(name) || string.IsNullOrEmpty(data.Get<string>(name)))
        {
            return null;
        }
        return DateTime.Parse(data.Get<string>(name), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal);
    }
}
