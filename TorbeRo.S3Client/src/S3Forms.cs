using UploadRequest = ChunkUploader;
using ProgressEventArgs3 = MessageEventArgs;

using System;
using System.Collections.Generic;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Options;
using TorbeRo.S3Client.CloudFront;
using TorbeRo.Base.Data;
using TorbeRo.Base.Encryption;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Command;
using TorbeRo.Client.Options;
using TorbeRo.Client.SmartHeaders;

/// <summary>A transfer that keeps what a later run resumes from: the upload id (label) and digests.</summary>
public interface MetadataProvider
{
    string GetLabel();
    void SetLabel(string label);
    byte[] GetDigest();
    void SetDigest(byte[] digest);
    byte[] GetSalt();
    void SetSalt(byte[] salt);
}

/// <summary>A transfer that reports its completion (with the upload id).</summary>
public interface MetadataTarget
{
    void AddCompleted(EventHandler<ProgressEventArgs3> handler);
    void RemoveCompleted(EventHandler<ProgressEventArgs3> handler);
    void RaiseCompleted(ProgressEventArgs3 args);
}

/// <summary>
/// The calls this part makes on lower parts' types under its own names (headers, tokens, chunks,
/// options): each is the lower member of that meaning.
/// </summary>
internal static class S3Forms
{
    // resumable transfers; a transfer's upload id comes as 005's MessageEventArgs (ProgressEventArgs3 here)
    public static string GetETag(this ProgressEventArgs3 e) { return e.GetMessage(); }
    public static string GetUploadId(this MetadataProvider provider) { return provider.GetLabel(); }
    public static byte[] GetPartMap(this MetadataTarget target)
    {
        MetadataProvider provider = target as MetadataProvider;
        return provider != null ? provider.GetDigest() : null;
    }

    // cancel tokens and progress
    public static void AddProgressHandler(this CancelToken token, EventHandler<ProgressEventArgs> handler) { token.AddProgressListener(handler); }
    public static void ReportProgress(this CancelToken token, ProgressEventArgs e) { token.ApplyRange(e); }
    public static void AddCancelHandler(this CancelToken token, EventHandler handler) { token.AddCancelledHandler(handler); }
    /// <summary>Whether no user can be asked: this part always asks when a question is set.</summary>
    public static bool IsUnattended(this CancelToken token) { return false; }
    /// <summary>Ends the token's work: it is cancelled.</summary>
    public static void Finish(this CancelToken token) { token.Cancel(); }
    public static long GetBytes(this ProgressEventArgs e) { return e.GetPosition(); }

    // chunks (005's ChunkSegment)
    public static uint GetIndex(this ChunkSegment chunk) { return chunk.Index; }
    public static long GetLength(this ChunkSegment chunk) { return chunk.Length; }
    public static long GetOffset(this ChunkSegment chunk) { return chunk.Offset; }
    public static bool IsLast(this ChunkSegment chunk) { return chunk.IsFinal; }

    // headers
    public static void AddHeader(this CommandObserver link, RuleSetBase header, Sources source) { link.Add(header, source); }
    public static CaseInsensitiveDictionary ToRequestHeaders(this CommandObserver link) { return link.CompleteHeaderProvider(); }
    /// <summary>Adds the headers as the upload's own final values.</summary>
    public static void SetCustomHeaders(this CommandObserver link, CaseInsensitiveDictionary headers)
    {
        if (headers == null)
            return;
        foreach (KeyValuePair<string, string> pair in headers)
        {
            link.Add(new CustomHeader(pair.Key, pair.Value), Sources.FinalPreparation);
        }
    }
    public static KeepHeadersType GetKeepType(this HeaderSet headers) { return headers.KeepType; }
    public static void AddHeader(this CaseInsensitiveDictionary headers, string name, string value) { headers[name] = value; }
    public static void SetHeader(this CaseInsensitiveDictionary headers, string name, string value) { headers[name] = value; }
    public static void SetValue(this CaseInsensitiveDictionary headers, string name, string value) { headers[name] = value; }

    // access lists (003's PrincipalGroups: permission name -> principals)
    public static ACLPrincipal GetOwner(this PrincipalGroups acl) { return acl.Owner; }
    public static ReadOnlyList<ACLPrincipal> GetPrincipals(this PrincipalGroups acl) { return acl.AllPrincipals; }
    public static ReadOnlyList<string> GetPermissions(this PrincipalGroups acl, ACLPrincipal principal) { return acl.GroupsOf(principal); }
    public static ReadOnlyList<string> GetRights(this PrincipalGroups acl, ACLPrincipal principal) { return acl.GroupsOf(principal); }
    public static void AddGrant(this PrincipalGroups acl, ACLPrincipal principal, string permission) { acl.AddToGroup(principal, permission); }
    public static void Grant(this PrincipalGroups acl, ACLPrincipal principal, string permission) { acl.AddToGroup(principal, permission); }
    public static void Revoke(this PrincipalGroups acl, ACLPrincipal principal, string permission) { acl.RemoveFromGroup(principal, permission); }
    public static void A(this PrincipalGroups acl, ACLPrincipal principal, string permission) { acl.AddToGroup(principal, permission); }
    public static void a(this PrincipalGroups acl, ACLPrincipal principal, string permission) { acl.RemoveFromGroup(principal, permission); }

    // a temporary read grant (PermissionSetter): Grant applies it, Revoke takes it back
    public static void Grant(this PermissionSetter setter) { setter.ApplyPermission(); }
    public static void Revoke(this PermissionSetter setter) { setter.RetryPermission(); }

    /// <summary>Makes the user of that canonical id the owner, unless the owner already has it.</summary>
    public static void SetOwner(this PrincipalGroups acl, string id)
    {
        if (acl.Owner == null || acl.Owner.ID != id)
        {
            acl.Owner = new ACLPrincipal(id, null, false);
        }
    }

    // JSON (003's JsonBuilder)
    public static IDisposable Object(this JsonBuilder json) { return json.BeginObject(); }
    public static IDisposable Array(this JsonBuilder json) { return json.BeginArray(); }
    public static void Add(this JsonBuilder json, string name) { json.WriteName(name); }
    public static void Add(this JsonBuilder json, string name, string value) { json.WriteProperty(name, value); }
    public static void Add(this JsonBuilder json, string name, long value) { json.WriteProperty(name, value); }

    // operation parameters (005's OperationParams: the state object they carry)
    public static OperationState GetInfo(this OperationParams parameters) { return parameters.GetOwner(); }
    public static OperationState GetObject(this OperationParams parameters) { return parameters.GetOwner(); }
    public static void SetObjectInfo(this OperationParams parameters, OperationState info) { parameters.SetOwner(info); }
    public static OperationState GetObjectInfo(this OperationParams parameters) { return parameters.GetOwner(); }

    // copy parameters and counters (005)
    public static StorageFolder GetFolder(this CopySettings settings) { return settings.Target(); }
    public static void Wait(this PendingCounter counter) { counter.WaitForZero(); }

    // CloudFront streaming distribution settings (CachePolicyResult) under the names the save
    // command uses: logging flag, price class text, TTL number and the custom origin's ports/policy
    public static void SetLogging(this CachePolicyResult settings, bool value) { settings.SetActive(value); }
    public static void SetPriceClass(this CachePolicyResult settings, string value) { settings.SetKey(value); }
    public static void SetTtlSeconds(this CachePolicyResult settings, long value) { settings.Ttl(value); }
    public static CustomDistributionOrigin GetCustomOrigin(this CachePolicyResult settings) { return settings.GetFileSource(); }
    public static void SetMaxAge(this CustomDistributionOrigin origin, int value) { origin.SetHttpPort(value); }
    public static void SetDefaultTtl(this CustomDistributionOrigin origin, int value) { origin.SetHttpsPort(value); }
    public static void SetOriginProtocol(this CustomDistributionOrigin origin, OriginProtocolPolicy value) { origin.SetProtocolPolicy(value); }

    // deletion batches: a counter of the batches still running (005's PendingCounter)
    public static void NextBatch(this PendingCounter counter) { counter.Increment(); }
    public static void Release(this PendingCounter counter) { counter.Decrement(); }

    // upload rules: the path filter's kind is the rule's scope (PermissionScopes)
    public static RulePathFilter GetTarget(this UploadRule rule) { return rule.PathFilter; }
    public static SortOrder GetScope(this RulePathFilter filter) { return filter.Kind; }
    public static List<string> GetBuckets(this RulePathFilter filter) { return filter.Paths; }
    public static UploadRuleCollection GetApplicable(this UploadRuleCollection rules, Settings settings) { return rules.GetEnabledRulesFor(settings); }
    public static PermissionsInheritance GetPermissionsInheritance(this CopyMoveOptions options) { return options.PermissionsInheritance; }

    // CloudFront invalidation batch
    public static List<string> GetPaths(this InvalidationBatch2 batch) { return batch.paths; }

    // part sizes of the account's storage: S3 takes at most 10000 parts, and the part size the
    // client prefers is the largest one the account allows
    public static long DefaultInCloudPartSize(this Settings settings) { return settings.MaxUploadPartSize; }
    public static uint MaxUploadPartCount(this Settings settings) { return 10000u; }

    // resumable transfers keep the IV of an encrypted chunked upload as their salt
    public static void SetChunkInfo(this MetadataTarget target, byte[] iv)
    {
        MetadataProvider provider = target as MetadataProvider;
        if (provider != null)
        {
            provider.SetSalt(iv);
        }
    }

    public static void AddProgress(this ChunkUploader uploader, EventHandler<ProgressEventArgs> handler) { uploader.Progress += handler; }
    public static IParentItem GetSourceFolder(this CopySettings settings) { return settings.Target() as IParentItem; }

    // options
    public static bool KeepHeaders(this CopyMoveOptions options) { return options.KeepHttpHeadersOnCopy; }
    public static bool KeepHttpHeaders(this CopyMoveOptions options) { return options.KeepHttpHeadersOnCopy; }
    public static void SetExistState(this CopySettings settings, TorbeRo.Client.Command.Parameters.ExistState state) { settings.ExistState(state); }
    public static TorbeRo.Client.Command.Parameters.ExistState GetExistState(this CopySettings settings) { return settings.ExistState(); }
    public static bool FallbackToDownloadUpload(this CopyMoveOptions options) { return options.DownloadUploadFallback; }
    public static bool UseFastMode(this CopyMoveOptions options) { return options.FastMode; }
    public static UserResponse GetResponse(this UserResponseHandler handler) { return handler.Response(); }

    /// <summary>
    /// The settings of one bucket of the account (CloudFront download, policy file). 005's account
    /// settings keep no per-bucket settings, so there are none.
    /// </summary>
    public static ContainerSettings GetContainerSettings(this Settings settings, string name) { return null; }

    /// <summary>Whether the account's storage takes this client's chunked objects: every S3 account does.</summary>
    public static bool IsChunksSupported(this Settings settings) { return true; }

    // 005's ChunkUploader drives a chunked upload (this part's UploadRequest)
    public static void AddProgressHandler(this ChunkUploader uploader, EventHandler<ProgressEventArgs> handler) { uploader.Progress += handler; }

    // encryption streams (003's EncryptingStream)
    public static void Finish(this EncryptingStream stream) { stream.FinishEncryption(); }
    public static byte[] GetIV(this EncryptingStream stream) { return stream.GetIv(); }
}
