/*
 * Wraps one IAM group record from the service and caches the group's members and inline policies
 * the first time they are asked for. Members and policies are fetched page by page using the
 * marker the service returns, and are kept in dictionaries keyed by user id and by policy name.
 * Later adds, removes, policy creations and policy deletion events update those caches rather than
 * fetching them again. Each cache has its own lock object, so member work and policy work on the
 * same group do not block each other.
 */
using System;
using System.Collections.Generic;
using App.Strings;

#nullable disable
public class IamGroup : IamEntity, IEquatable<IamGroup>, IIamGroup
{
  /// <summary>
  /// Guards fGroupPolicies: every read, lazy load and change of the policy cache happens under this
  /// lock.
  /// </summary>
  private object lkObjLock1 = new object();
  /// <summary>
  /// Guards fUsers in the same way for the member cache.
  /// </summary>
  private object lkObjLock2 = new object();
  private string fGroupPath;

  private string fGroupName;

  private string fGroupId;

  private string fArn;

  /// <summary>
  /// Null until the first policy listing or creation, then holds one entry per policy name.
  /// </summary>
  private Dictionary<string, PolicyEntity> fGroupPolicies;

  /// <summary>
  /// Null until ListUsers first runs, then keyed by user id, so a user appears only once.
  /// </summary>
  private Dictionary<string, IamUser> fUsers;

  public string Path
  {
    get => this.fGroupPath;
    private set => this.fGroupPath = value;
  }

  public string GroupName
  {
    get => this.fGroupName;
    private set => this.fGroupName = value;
  }

  public string GroupId
  {
    get => this.fGroupId;
    private set => this.fGroupId = value;
  }

  /// <summary>The group's name (GroupName), the name its policies are attached under.</summary>
  public string Name => this.GroupName;

  public string Arn
  {
    get => this.fArn;
    private set => this.fArn = value;
  }

  /// <summary>
  /// Copies the four fields once; after this, Path and GroupName change only through Update.
  /// </summary>
  public IamGroup(IamClient client, TorbeRo.S3Client.IAM.Data.Group xmlResult)
    : base(client)
  {
    if (xmlResult == null)
      throw new ArgumentNullException(StringTable.CachedText1185());
    this.Path = xmlResult.Path;
    this.GroupName = xmlResult.GroupName;
    this.GroupId = xmlResult.GroupId;
    this.Arn = xmlResult.Arn;
  }

  public List<IamUser> GetUsers() => this.ListUsers((CancelToken) null);

  public List<IamUser> ListUsers(CancelToken token)
  {
    List<IamUser> userList;
    lock (this.lkObjLock2)
    {
      this.LoadUsers(token);
      // Returns a copy, so callers can enumerate it while other threads change the cache.
      userList = new List<IamUser>((IEnumerable<IamUser>) this.fUsers.Values);
    }
    return userList;
  }

  private List<TorbeRo.S3Client.IAM.Data.User> FetchUsers(CancelToken token)
  {
    TorbeRo.S3Client.IAM.Data.GetGroupResult groupResult1 = (TorbeRo.S3Client.IAM.Data.GetGroupResult) null;
    string marker = (string) null;
    List<TorbeRo.S3Client.IAM.Data.User> users = new List<TorbeRo.S3Client.IAM.Data.User>();
    // Requests pages until IsTruncated is false, passing each page's marker into the next request.
    // Cancellation is checked only after a page arrives, so a request already sent always
    // completes.
    do
    {
      groupResult1 = this.IamService.GetGroup(this.GroupName, marker, -1);
      this.ThrowIfCancelled(token);
      users.AddRange((IEnumerable<TorbeRo.S3Client.IAM.Data.User>) groupResult1.Users);
      marker = groupResult1.Marker;
    }
    while (groupResult1.IsTruncated);
    return users;
  }

  public void Delete() => this.IamService.DeleteGroup(this.GroupName);

  public void Rename(string newName) => this.Update(newName, (string) null);

  public void Update(string newName, string newPath)
  {
    // Values that equal the current ones, ignoring case, become null, meaning unchanged; with
    // GroupName "Admins" and newName "admins", no name change is sent, and if both values end up
    // null no request is made at all.
    if (string.Compare(newName, this.GroupName, true) == 0)
      newName = (string) null;
    if (string.Compare(newPath, this.Path, true) == 0)
      newPath = (string) null;
    if (newName == null && newPath == null)
      return;
    this.IamService.UpdateGroup(this.GroupName, newPath, newName);
    // The local fields change only after the service call returns, so a failed update leaves them
    // as they were.
    this.GroupName = newName ?? this.GroupName;
    this.Path = newPath ?? this.Path;
  }

  public void AddUser(IamUser user) => this.AddUser(user, (CancelToken) null);

  public void AddUser(IamUser user, CancelToken token)
  {
    if (user == null)
      throw new ArgumentNullException(StringTable.CachedText1186());
    this.IamService.AddUserToGroup(this.GroupName, user.GetUserName());
    lock (this.lkObjLock2)
    {
      // If members were never loaded there is no cache to update; the next ListUsers fetches the
      // current list, which includes this user.
      if (this.fUsers == null)
        return;
      this.fUsers[user.GetUserId()] = user;
    }
  }

  public void RemoveUser(IamUser user) => this.RemoveUser(user, (CancelToken) null);

  public void RemoveUser(IamUser user, CancelToken token)
  {
    if (user == null)
      throw new ArgumentNullException(StringTable.CachedText1186());
    this.IamService.RemoveUserFromGroup(this.GroupName, user.GetUserName());
    lock (this.lkObjLock2)
    {
      if (this.fUsers == null)
        return;
      this.fUsers.Remove(user.GetUserId());
    }
  }

  private void LoadUsers(CancelToken token)
  {
    if (this.fUsers != null)
      return;
    // The dictionary is assigned only after every page has arrived, so a cancelled fetch leaves
    // fUsers null and the next call starts over.
    List<TorbeRo.S3Client.IAM.Data.User> users = this.FetchUsers(token);
    this.fUsers = new Dictionary<string, IamUser>();
    foreach (TorbeRo.S3Client.IAM.Data.User xmlResult in users)
    {
      IamUser groupUser = new IamUser(this.IamService, xmlResult);
      // Add throws if two records share a user id.
      this.fUsers.Add(groupUser.GetUserId(), groupUser);
    }
  }

  public List<PolicyEntity> GetPolicies() => this.ListPolicies((CancelToken) null);

  public List<PolicyEntity> ListPolicies(CancelToken token)
  {
    List<PolicyEntity> policyList;
    lock (this.lkObjLock1)
    {
      this.LoadPolicies(token);
      policyList = new List<PolicyEntity>((IEnumerable<PolicyEntity>) this.fGroupPolicies.Values);
    }
    return policyList;
  }

  private void LoadPolicies(CancelToken token)
  {
    if (this.fGroupPolicies != null)
      return;
    string marker = (string) null;
    TorbeRo.S3Client.IAM.Data.ListGroupPoliciesResult groupPolicyList;
    // Built in a local variable and published only at the end, so a cancellation or failure
    // between pages leaves the policy cache unloaded.
    Dictionary<string, PolicyEntity> policies = (Dictionary<string, PolicyEntity>) null;
    do
    {
      groupPolicyList = this.IamService.ListGroupPolicies(this.GroupName, marker, -1);
      this.ThrowIfCancelled(token);
      if (policies == null)
        policies = new Dictionary<string, PolicyEntity>();
      foreach (string policyName in groupPolicyList.PolicyNames)
      {
        GroupPolicy groupPolicy = new GroupPolicy(this.IamService, policyName, this);
        // When the policy is deleted, OnPolicyChanged removes its entry by name.
        groupPolicy.Deleted += new EventHandler<NameChangedEventArgs>(this.OnPolicyChanged);
        // A policy name repeated across pages makes Add throw.
        policies.Add(policyName, (PolicyEntity) groupPolicy);
      }
      marker = groupPolicyList.Marker;
    }
    while (groupPolicyList.IsTruncated);
    this.fGroupPolicies = policies;
  }

  private void OnPolicyChanged(object sender, NameChangedEventArgs e)
  {
    lock (this.lkObjLock1)
    {
      if (this.fGroupPolicies == null)
        return;
      this.fGroupPolicies.Remove(e.GetPolicyName());
    }
  }

  public PolicyEntity CreatePolicy(string name, string policyDocument)
  {
    return this.CreatePolicy(name, policyDocument, (CancelToken) null);
  }

  public PolicyEntity CreatePolicy(string name, string policyDocument, CancelToken token)
  {
    // The policy is created on the service before the cache is touched. LoadPolicies may then
    // fetch a list that already contains it; the indexer assignment replaces that entry, so the
    // object returned is the one created here.
    PolicyEntity groupPolicy = (PolicyEntity) GroupPolicy.CreateGroupPolicy(this.IamService, name, policyDocument, this);
    groupPolicy.Deleted += new EventHandler<NameChangedEventArgs>(this.OnPolicyChanged);
    lock (this.lkObjLock1)
    {
      this.LoadPolicies(token);
      this.fGroupPolicies[name] = groupPolicy;
      return this.fGroupPolicies[name];
    }
  }

  public override string ToString() => this.GroupName;

  private void ThrowIfCancelled(CancelToken info)
  {
    if (info != null && info.IsCancelled())
      throw new OperationCanceledException();
  }

  public bool Equals(IamGroup other)
  {
    // Equality compares GroupId alone.
    return !(this.GroupId != other.GroupId) && true;
  }
}
