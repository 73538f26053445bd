/*
 * Wraps one IAM user and keeps local caches of its groups, inline policies, access keys, signing
 * certificates, MFA devices and login profile. Each collection stays null until the first Get/Load
 * call. That call runs a Prepare method, which pages through the connection's list call and wraps
 * every item. Later reads return a copy of the cached dictionary's values. Each collection has its
 * own lock object, and Create/Add methods load the cache under that lock before inserting the new
 * item. The user subscribes to every wrapped key, certificate, policy and MFA device's Deleted
 * event, so deleting the item also removes it from the cache.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using TorbeRo.Client.Command;
using TorbeRo.S3Client.IAM.Data;

public class IamUser : IamEntity, IIamGroup
{
	#region -- Class fields --

	/// <summary>
	/// Keyed by GroupId; null until PrepareGroups runs, guarded by objGroupsLock.
	/// </summary>
	private Dictionary<string, IamGroup> mGroups;
	/// <summary>
	/// Keyed by policy name; null until PrepareInlinePolicy completes, and reset to null if that
	/// load throws.
	/// </summary>
	private Dictionary<string, PolicyEntity> mUserPolicies;

	/// <summary>
	/// Keyed by AccessKeyId, guarded by objAccessKeysLock.
	/// </summary>
	private Dictionary<string, UserAccessKey> mAccessKeys;
	/// <summary>
	/// Keyed by CertificateId, guarded by objSignInCertificatesLock.
	/// </summary>
	private Dictionary<string, CertificateItem> mSignInCertificates;

	/// <summary>
	/// Null both before loading and when the user has no profile, so loginProfilesSet tells the two
	/// apart.
	/// </summary>
	private LoginProfile loginProfiles = null;

	/// <summary>
	/// Set once the profile has been fetched or created; LateInit checks it so a null profile is
	/// not fetched again on every call.
	/// </summary>
	private bool loginProfilesSet = false;

	/// <summary>
	/// Keyed by serial number using MfaDeviceItem.Comparer, guarded by objMFADevicesLock.
	/// </summary>
	private Dictionary<string, MfaDeviceItem> mMfaDevices;

	private string path;
	private string userName;
	private string userId;
	private string arn;

	/// <summary>
	/// One lock per cached collection, so loading groups never blocks a caller working with access
	/// keys.
	/// </summary>
	private object objGroupsLock = new object();
	private object objInlinePoliciesLock = new object();
	private object objAccessKeysLock = new object();
	private object objSignInCertificatesLock = new object();
	private object objMFADevicesLock = new object();

	#endregion

	#region -- Events --        

	/// <summary>
	/// Raised by DeleteUser when the service reports a delete conflict; the handler answers through
	/// UserResponse.
	/// </summary>
	public event EventHandler<DeleteConflictEventArgs> DeleteConflict;
	/// <summary>
	/// Raised once per page while inline policies are first loaded.
	/// </summary>
	public event EventHandler<PolicyListChangedEventArgs> PolicyListChanged;

	#endregion

	#region -- Constructor --

	/// <summary>
	/// Copies path, name, id and ARN from the service record; a null user throws
	/// ArgumentNullException.
	/// </summary>
	public IamUser(IamClient awsConnection, TorbeRo.S3Client.IAM.Data.User user)
		: base(awsConnection)
	{
		if (user == null)
		{
			throw new ArgumentNullException(App.Strings.StringTable.CachedText1195());
		}

		SetPath(user.Path);
		SetUserName(user.UserName);
		SetUserId(user.UserId);
		SetArn(user.Arn);
	}

	#endregion

	public string GetPath()
	{
		return path;
	}

	private void SetPath(string value)
	{
		path = value;
	}

	public string GetUserName()
	{
		return userName;
	}

	private void SetUserName(string value)
	{
		userName = value;
	}

	public string GetUserId()
	{
		return userId;
	}

	private void SetUserId(string value)
	{
		userId = value;
	}

	public string GetArn()
	{
		return arn;
	}

	/// <summary>The user's name (GetUserName), the name its policies are attached under.</summary>
	public string Name
	{
		get { return GetUserName(); }
	}

	private void SetArn(string value)
	{
		arn = value;
	}

	#region -- Methods --

	public void Delete()
	{
		DeleteUser((CancelToken)null);
	}

	/// <summary>
	/// First tries a plain delete. On a DeleteConflict with a subscriber, it asks the handler. Yes
	/// or AllYes removes inline policies, group memberships, access keys and certificates, then
	/// retries the delete. Without a subscriber, or for other error codes, the exception
	/// propagates.
	/// </summary>
	public void DeleteUser(CancelToken request)
	{
		try
		{
			AwsConnection.DeleteUser(GetUserName());

		}
		catch (TorbeRo.S3Client.IAM.IamException exception)
		{
			// the user can be deleted only if it does not contain any services...
			if (exception.Code == TorbeRo.S3Client.IAM.ErrorCode.DeleteConflict && this.DeleteConflict != null)
			{
				DeleteConflictEventArgs eventArg = new DeleteConflictEventArgs();
				this.DeleteConflict(this, eventArg);

				if (eventArg.UserResponse == UserResponse.Yes || eventArg.UserResponse == UserResponse.AllYes)
				{
					// Delete user services
					foreach (PolicyEntity policy in LoadPolicies(request))
					{
						// Each Delete raises the item's Deleted event, which removes it from the
						// cache; the loops enumerate the copies returned by the Load methods, so
						// that removal does not disturb enumeration.
						policy.Delete();
					}

					foreach (IamGroup group in LoadGroups(request))
					{
						group.RemoveUser(this, request);
					}

					foreach (UserAccessKey accessKey in LoadAccessKeys(request))
					{
						accessKey.Delete();
					}

					foreach (CertificateItem certificate in LoadCertificates(request))
					{
						certificate.Delete();
					}

					// Finally we delete user
					AwsConnection.DeleteUser(GetUserName());
				}
				// Reached whatever the handler answered; any response other than Yes/AllYes leaves
				// the user in place with no exception.
				return;
			}

			throw;
		}
	}

	/// <summary>
	/// A value equal to the current one, compared case-insensitively, becomes null, meaning
	/// unchanged. Example: the user is "Bob" with path "/" and the call is ("bob", "/dev/"). The
	/// name becomes null, so the service gets UpdateUser("Bob", "/dev/", null). A rename that
	/// differs only in case is therefore skipped.
	/// </summary>
	public void UpdateNameAndPath(string name, string path)
	{
		if (string.Compare(name, GetUserName(), true) == 0)
		{
			name = null;
		}

		if (string.Compare(path, GetPath(), true) == 0)
		{
			path = null;
		}

		if (path == null && name == null)
		{
			return;
		}

		// Update User
		AwsConnection.UpdateUser(GetUserName(), path, name);

		// Set local fields
		SetUserName(name ?? GetUserName());
		// Local fields change only after UpdateUser returns; if it throws they keep the old
		// values.
		SetPath(path ?? GetPath());
	}

	public void SetGroups(List<IamGroup> groups)
	{
		SetGroups(groups, (CancelToken)null);
	}

	/// <summary>
	/// Makes the user's memberships match the given list by diffing on GroupId. Example: current
	/// {A, B}, requested {B, C} removes A, adds C and leaves B untouched. The groups lock is held
	/// for the whole diff and update.
	/// </summary>
	public void SetGroups(List<IamGroup> groups, CancelToken request)
	{
		if (groups == null)
		{
			throw new ArgumentNullException(App.Strings.StringTable.CachedText1196());
		}

		bool gotLock = false;

		try
		{
			Monitor.Enter(objGroupsLock, ref gotLock);

			// LoadGroups enters objGroupsLock again; Monitor is reentrant, so the same thread does
			// not deadlock.
			List<IamGroup> currentGroups = LoadGroups(request);
			Dictionary<string, IamGroup> mExist = new Dictionary<string, IamGroup>();
			bool exist;

			List<IamGroup> removeGroups = new List<IamGroup>();
			List<IamGroup> addGroups = new List<IamGroup>();

			foreach (IamGroup currentGroup in currentGroups)
			{
				exist = false;
				foreach (IamGroup group in groups)
				{
					if (currentGroup.GroupId == group.GroupId)
					{
						// Records groups found in both lists, so the next loop adds only those
						// that are new.
						mExist[currentGroup.GroupId] = currentGroup;
						exist = true;
						break;
					}
				}
				if (!exist)
				{
					removeGroups.Add(currentGroup);
				}
			}

			foreach (IamGroup group in groups)
			{
				if (!mExist.ContainsKey(group.GroupId))
				{
					addGroups.Add(group);
				}
			}

			foreach (IamGroup group in removeGroups)
			{
				// Membership calls here run without the cancel token, so cancellation is only
				// honoured while LoadGroups fetches.
				group.RemoveUser(this);
				mGroups.Remove(group.GroupId);
			}

			foreach (IamGroup group in addGroups)
			{
				group.AddUser(this);
				mGroups[group.GroupId] = group;
			}
		}
		finally
		{
			if (gotLock) Monitor.Exit(objGroupsLock);
		}
	}

	public UserAccessKey CreateAccessKey()
	{
		return CreateAccessKey((CancelToken)null);
	}

	/// <summary>
	/// The key is created on the service before the lock is taken. PrepareAccessKeys may then load
	/// the full list for the first time, and that list can already contain the new key.
	/// </summary>
	public UserAccessKey CreateAccessKey(CancelToken request)
	{
		TorbeRo.S3Client.IAM.Data.AccessKey accessKey = AwsConnection.CreateAccessKey(GetUserName());

		UserAccessKey data = new UserAccessKey(AwsConnection, accessKey, this);
		data.Deleted += DeleteAccountEvent;

		bool gotLock = false;
		UserAccessKey result = null;

		try
		{
			Monitor.Enter(objAccessKeysLock, ref gotLock);

			PrepareAccessKeys(request);

			// The indexer is used rather than Add, because a fresh load may already hold this
			// AccessKeyId and Add would throw.
			mAccessKeys[data.AccessKeyId] = data;
			result = data;
		}
		finally
		{
			if (gotLock) Monitor.Exit(objAccessKeysLock);
		}

		return result;
	}

	public CertificateItem AddCertificate(string certificateBody)
	{
		return AddCertificate(certificateBody, (CancelToken)null);
	}

	public CertificateItem AddCertificate(string certificateBody, CancelToken request)
	{
		// Created before the lock; as with access keys, the cache may be loaded afterwards and
		// already contain it.
		CertificateItem data = CertificateItem.Create(AwsConnection, certificateBody, this);
		data.Deleted += DeleteEvent;

		bool gotLock = false;
		CertificateItem result = null;

		try
		{
			Monitor.Enter(objSignInCertificatesLock, ref gotLock);

			PrepareSignInCertificates(request);

			// Indexer overwrites a certificate the preceding load may already have returned.
			mSignInCertificates[data.CertificateId] = data;
			result = data;
		}
		finally
		{
			if (gotLock) Monitor.Exit(objSignInCertificatesLock);
		}

		return result;
	}

	public PolicyEntity CreatePolicy(string name, string iline)
	{
		return CreatePolicy(name, iline, null);
	}

	public PolicyEntity CreatePolicy(string name, string iline, CancelToken request)
	{
		// The policy is created before the lock is taken, and the cache is loaded afterwards.
		PolicyEntity data = UserPolicy.Create(AwsConnection, name, iline, this);
		data.Deleted += DeleteInlinePolicyEvent;

		bool gotLock = false;
		PolicyEntity result = null;

		try
		{
			Monitor.Enter(objInlinePoliciesLock, ref gotLock);

			PrepareInlinePolicy(request);

			// Replaces any cached policy with the same name, including one the load just fetched.
			mUserPolicies[name] = data;

			result = mUserPolicies[name];

		}
		finally
		{
			if (gotLock) Monitor.Exit(objInlinePoliciesLock);
		}

		return result;

	}

	/// <summary>
	/// Marks the profile as loaded so GetLoginProfile does not fetch it again; no lock is taken
	/// here.
	/// </summary>
	public LoginProfile CreateLoginProfile(string password)
	{
		LoginProfile profile = LoginProfile.Create(AwsConnection, password, this);
		loginProfiles = profile;
		loginProfilesSet = true;
		profile.Deleted += LoginProfileDeleteEvent;
		return loginProfiles;
	}

	public MfaDeviceItem AddMfaDevice(string serialNumber, string authenticationCode1, string authenticationCode2)
	{
		return AddMfaDevice(serialNumber, authenticationCode1, authenticationCode2, (CancelToken)null);
	}

	public MfaDeviceItem AddMfaDevice(string serialNumber, string authenticationCode1, string authenticationCode2, CancelToken request)
	{
		// The device is added before the lock; the indexer below tolerates a freshly loaded
		// duplicate serial number.
		MfaDeviceItem data = MfaDeviceItem.Create(AwsConnection, serialNumber, authenticationCode1, authenticationCode2, this);
		data.Deleted += MFADeleteEvent;

		bool gotLock = false;
		MfaDeviceItem result = null;

		try
		{
			Monitor.Enter(objMFADevicesLock, ref gotLock);

			PrepareMFADevices(request);

			mMfaDevices[data.SerialNumber] = data;
			result = data;
		}
		finally
		{
			if (gotLock) Monitor.Exit(objMFADevicesLock);
		}

		return result;
	}

	#endregion

	#region Get

	public List<PolicyEntity> GetPolicies()
	{
		return LoadPolicies((CancelToken)null);
	}

	/// <summary>
	/// Returns a new list, so callers may enumerate it while Deleted handlers change the cache.
	/// </summary>
	public List<PolicyEntity> LoadPolicies(CancelToken request)
	{
		bool gotLock = false;
		List<PolicyEntity> result;

		try
		{
			Monitor.Enter(objInlinePoliciesLock, ref gotLock);

			PrepareInlinePolicy(request);

			result = new List<PolicyEntity>(mUserPolicies.Values);
		}
		finally
		{
			if (gotLock) Monitor.Exit(objInlinePoliciesLock);
		}

		return result;
	}

	public List<PolicyEntity> GetAllPolicies()
	{
		return GetAllPolicies((CancelToken)null);
	}

	/// <summary>
	/// Returns the user's inline policies followed by each group's policies. The group list is
	/// fetched without the token, and cancellation is checked before each group.
	/// </summary>
	public List<PolicyEntity> GetAllPolicies(CancelToken request)
	{
		List<PolicyEntity> data = LoadPolicies(request);

		foreach (IamGroup group in GetGroups())
		{
			CheckCancel(request);
			data.AddRange(group.ListPolicies(request));
		}

		return data;
	}

	public List<IamGroup> GetGroups()
	{
		return LoadGroups((CancelToken)null);
	}

	/// <summary>
	/// Loads groups on first call, then returns a copy of the cached values.
	/// </summary>
	public List<IamGroup> LoadGroups(CancelToken request)
	{
		bool gotLock = false;
		List<IamGroup> result;

		try
		{
			Monitor.Enter(objGroupsLock, ref gotLock);

			PrepareGroups(request);

			result = new List<IamGroup>(mGroups.Values);
		}
		finally
		{
			if (gotLock) Monitor.Exit(objGroupsLock);
		}

		return result;
	}

	public List<UserAccessKey> GetAccessKeys()
	{
		return LoadAccessKeys((CancelToken)null);
	}

	public List<UserAccessKey> LoadAccessKeys(CancelToken request)
	{
		bool gotLock = false;
		List<UserAccessKey> result;

		try
		{
			Monitor.Enter(objAccessKeysLock, ref gotLock);

			PrepareAccessKeys(request);

			result = new List<UserAccessKey>(mAccessKeys.Values);
		}
		finally
		{
			if (gotLock) Monitor.Exit(objAccessKeysLock);
		}

		return result;
	}
	public List<CertificateItem> GetCertificates()
	{
		return LoadCertificates((CancelToken)null);
	}

	public List<CertificateItem> LoadCertificates(CancelToken request)
	{
		bool gotLock = false;
		List<CertificateItem> result;
		try
		{
			Monitor.Enter(objSignInCertificatesLock, ref gotLock);

			PrepareSignInCertificates(request);

			result = new List<CertificateItem>(mSignInCertificates.Values);

		}
		finally
		{
			if (gotLock) Monitor.Exit(objSignInCertificatesLock);
		}

		return result;
	}

	/// <summary>
	/// Fetches on the first call only. A null result means the user has no profile or it was
	/// deleted.
	/// </summary>
	public LoginProfile GetLoginProfile()
	{
		LateInit();
		return loginProfiles;
	}

	public List<MfaDeviceItem> GetMfaDevices()
	{
		return LoadMfaDevices((CancelToken)null);
	}

	public List<MfaDeviceItem> LoadMfaDevices(CancelToken request)
	{
		bool gotLock = false;
		List<MfaDeviceItem> result;
		try
		{
			Monitor.Enter(objMFADevicesLock, ref gotLock);

			PrepareMFADevices(request);

			result = new List<MfaDeviceItem>(mMfaDevices.Values);

		}
		finally
		{
			if (gotLock) Monitor.Exit(objMFADevicesLock);
		}

		return result;
	}

	/// <summary>
	/// Pages through the service: it starts with a null marker, passes -1 as the page size, and
	/// feeds each returned Marker back until IsTruncated is false. Cancellation is checked after
	/// each page arrives.
	/// </summary>
	private List<TorbeRo.S3Client.IAM.Data.Group> GetActualGroups(CancelToken request)
	{
		ListGroupsResult requestResult = null;
		string marker = null;
		List<TorbeRo.S3Client.IAM.Data.Group> result = new List<TorbeRo.S3Client.IAM.Data.Group>();
		do
		{
			requestResult = AwsConnection.ListGroupsForUser(GetUserName(), marker, -1);
			CheckCancel(request);
			result.AddRange(requestResult.Groups);
			marker = requestResult.Marker;
		}
		while (requestResult.IsTruncated);

		return result;
	}

	/// <summary>
	/// Same paging pattern as GetActualGroups, for access key metadata.
	/// </summary>
	private List<TorbeRo.S3Client.IAM.Data.AccessKeyMetadata> GetActualAccessKeys(CancelToken request)
	{
		ListAccessKeysResult requestResult = null;
		string marker = null;
		List<TorbeRo.S3Client.IAM.Data.AccessKeyMetadata> result = new List<TorbeRo.S3Client.IAM.Data.AccessKeyMetadata>();
		do
		{
			requestResult = AwsConnection.ListAccessKeys(GetUserName(), marker, -1);
			CheckCancel(request);
			result.AddRange(requestResult.AccessKeyMetadata);
			marker = requestResult.Marker;
		}
		while (requestResult.IsTruncated);

		return result;
	}

	/// <summary>
	/// Same paging pattern, for signing certificates.
	/// </summary>
	private List<TorbeRo.S3Client.IAM.Data.Certificate> GetActualCertificates(CancelToken request)
	{
		ListSigningCertificatesResult requestResult = null;
		string marker = null;
		List<TorbeRo.S3Client.IAM.Data.Certificate> result = new List<TorbeRo.S3Client.IAM.Data.Certificate>();
		do
		{
			requestResult = AwsConnection.ListSigningCertificates(GetUserName(), marker, -1);
			CheckCancel(request);
			result.AddRange(requestResult.Certificates);
			marker = requestResult.Marker;
		}
		while (requestResult.IsTruncated);

		return result;
	}

	/// <summary>
	/// Subscribes to Deleted only when a profile exists, so a later delete clears loginProfiles.
	/// </summary>
	private void PrepareLoginProfile()
	{
		loginProfiles = LoginProfile.Get(AwsConnection, this);
		loginProfilesSet = true;

		if (loginProfiles != null)
		{
			loginProfiles.Deleted += LoginProfileDeleteEvent;
		}
	}

	/// <summary>
	/// Same paging pattern, for MFA devices.
	/// </summary>
	private List<TorbeRo.S3Client.IAM.Data.MFADevice> GetActualMFADevices(CancelToken request)
	{
		ListMFADevicesResult requestResult = null;
		string marker = null;
		List<TorbeRo.S3Client.IAM.Data.MFADevice> result = new List<TorbeRo.S3Client.IAM.Data.MFADevice>();
		do
		{
			requestResult = AwsConnection.ListMFADevices(GetUserName(), marker, -1);
			CheckCancel(request);
			result.AddRange(requestResult.MFADevices);
			marker = requestResult.Marker;
		}
		while (requestResult.IsTruncated);

		return result;
	}

	#endregion

	#region Prepare Lists

	/// <summary>
	/// The dictionary is assigned only after every page is fetched, so a failure or cancellation
	/// leaves it null and the next call retries.
	/// </summary>
	private void PrepareSignInCertificates(CancelToken request)
	{
		if (mSignInCertificates == null)
		{
			List<TorbeRo.S3Client.IAM.Data.Certificate> requestResult = GetActualCertificates(request);
			CheckCancel(request);

			mSignInCertificates = new Dictionary<string, CertificateItem>();

			foreach (TorbeRo.S3Client.IAM.Data.Certificate certificate in requestResult)
			{
				CertificateItem data = new CertificateItem(AwsConnection, certificate, this);
				data.Deleted += DeleteEvent;
				// Add throws if two fetched certificates share an id.
				mSignInCertificates.Add(data.CertificateId, data);
			}
		}
	}

	/// <summary>
	/// Each metadata record is turned into an AccessKey before wrapping; the cache is built only
	/// after the full fetch succeeds.
	/// </summary>
	private void PrepareAccessKeys(CancelToken request)
	{
		if (mAccessKeys == null)
		{
			List<TorbeRo.S3Client.IAM.Data.AccessKeyMetadata> requestResult = GetActualAccessKeys(request);
			CheckCancel(request);

			mAccessKeys = new Dictionary<string, UserAccessKey>();
			foreach (TorbeRo.S3Client.IAM.Data.AccessKeyMetadata accessKeyMetadata in requestResult)
			{
				UserAccessKey data = new UserAccessKey(AwsConnection, TorbeRo.S3Client.IAM.Data.AccessKey.CreateFromMetadata(accessKeyMetadata), this);
				data.Deleted += DeleteAccountEvent;

				mAccessKeys.Add(data.AccessKeyId, data);
			}
		}
	}

	/// <summary>
	/// Group wrappers get no Deleted subscription, so only SetGroups keeps this cache in step.
	/// There is no cancel check after the fetch.
	/// </summary>
	private void PrepareGroups(CancelToken request)
	{
		if (mGroups == null)
		{
			List<TorbeRo.S3Client.IAM.Data.Group> requestResult = GetActualGroups(request);

			mGroups = new Dictionary<string, IamGroup>();
			foreach (TorbeRo.S3Client.IAM.Data.Group group in requestResult)
			{
				IamGroup data = new IamGroup(AwsConnection, group);
				mGroups.Add(data.GroupId, data);
			}
		}
	}

	/// <summary>
	/// Builds the cache page by page and raises PolicyListChanged for each page with that page's
	/// policies and its IsTruncated flag. Listeners therefore see partial results, and the event
	/// runs while objInlinePoliciesLock is held.
	/// </summary>
	private void PrepareInlinePolicy(CancelToken request)
	{
		if (mUserPolicies == null)
		{
			string marker = null;
			ListUserPoliciesResult requestResult;
			try
			{
				do
				{
					requestResult = AwsConnection.ListUserPolicies(GetUserName(), marker, -1);
					CheckCancel(request);

					// Created on the first page only, so later pages add to the same dictionary.
					if (mUserPolicies == null)
					{
						mUserPolicies = new Dictionary<string, PolicyEntity>();
					}

					List<PolicyEntity> list = new List<PolicyEntity>();

					foreach (string nameStr in requestResult.PolicyNames)
					{
						PolicyEntity data = new UserPolicy(AwsConnection, nameStr, this);
						data.Deleted += DeleteInlinePolicyEvent;

						mUserPolicies.Add(nameStr, data);
						list.Add(data);
					}

					OnInlinePolicyEvent(list, requestResult.IsTruncated);

					marker = requestResult.Marker;

				}
				while (requestResult.IsTruncated);
			}
			catch
			{
				// Any exception, including cancellation, discards the partial cache so the next
				// call reloads from the start.
				mUserPolicies = null;
				throw;
			}
		}
	}

	private void PrepareMFADevices(CancelToken request)
	{
		if (mMfaDevices == null)
		{
			List<TorbeRo.S3Client.IAM.Data.MFADevice> requestResult = GetActualMFADevices(request);
			CheckCancel(request);

			// The comparer decides which serial numbers count as the same key for both Add and the
			// removal in MFADeleteEvent.
			mMfaDevices = new Dictionary<string, MfaDeviceItem>(MfaDeviceItem.Comparer);

			foreach (TorbeRo.S3Client.IAM.Data.MFADevice mfaDevice in requestResult)
			{
				MfaDeviceItem data = new MfaDeviceItem(AwsConnection, mfaDevice, this);
				data.Deleted += MFADeleteEvent;
				mMfaDevices.Add(data.SerialNumber, data);
			}
		}
	}

	/// <summary>
	/// Used to have LoginProfiles
	/// </summary>
	private void LateInit()
	{
		// Checks the flag rather than null, because null is also the loaded state of a user
		// without a profile.
		if (!loginProfilesSet)
		{
			PrepareLoginProfile();
		}
	}

	#endregion

	#region -- Event handlers --
	/// <summary>
	/// Removes by policy name; the null check covers a policy deleted before the cache was ever
	/// loaded.
	/// </summary>
	private void DeleteInlinePolicyEvent(object sender, NameChangedEventArgs eventArgs)
	{
		bool gotLock = false;

		try
		{
			Monitor.Enter(objInlinePoliciesLock, ref gotLock);

			if (mUserPolicies != null)
			{
				mUserPolicies.Remove(eventArgs.GetPolicyName());
			}
		}
		finally
		{
			if (gotLock) Monitor.Exit(objInlinePoliciesLock);
		}
	}

	/// <summary>
	/// Removes the access key whose id the event carries.
	/// </summary>
	private void DeleteAccountEvent(Object sender, AccessKeyDeletedEventArgs eventArgs)
	{
		bool gotLock = false;

		try
		{
			Monitor.Enter(objAccessKeysLock, ref gotLock);

			if (mAccessKeys != null)
			{
				mAccessKeys.Remove(eventArgs.Id);
			}
		}
		finally
		{
			if (gotLock) Monitor.Exit(objAccessKeysLock);
		}
	}

	/// <summary>
	/// Handles certificate deletions, using the same event args type as access keys.
	/// </summary>
	private void DeleteEvent(Object sender, AccessKeyDeletedEventArgs eventArgs)
	{
		bool gotLock = false;

		try
		{
			Monitor.Enter(objSignInCertificatesLock, ref gotLock);

			if (mSignInCertificates != null)
			{
				mSignInCertificates.Remove(eventArgs.Id);
			}
		}
		finally
		{
			if (gotLock) Monitor.Exit(objSignInCertificatesLock);
		}
	}

	/// <summary>
	/// Clears the profile without taking a lock; loginProfilesSet stays true, so no refetch
	/// follows.
	/// </summary>
	private void LoginProfileDeleteEvent(Object sender, EventArgs eventArgs)
	{
		loginProfiles = null;
	}

	/// <summary>
	/// Removal uses the dictionary's MfaDeviceItem.Comparer to match the serial number.
	/// </summary>
	private void MFADeleteEvent(Object sender, AccessKeyDeletedEventArgs eventArgs)
	{
		bool gotLock = false;

		try
		{
			Monitor.Enter(objMFADevicesLock, ref gotLock);

			if (mMfaDevices != null)
			{
				mMfaDevices.Remove(eventArgs.Id);
			}
		}
		finally
		{
			if (gotLock) Monitor.Exit(objMFADevicesLock);
		}
	}

	/// <summary>
	/// Raised only when at least one handler is attached.
	/// </summary>
	private void OnInlinePolicyEvent(IList<PolicyEntity> policies, bool isTruncated)
	{
		if (this.PolicyListChanged != null)
		{
			this.PolicyListChanged(this, new PolicyListChangedEventArgs(policies, isTruncated));
		}
	}

	/// <summary>
	/// A null token never cancels; a cancelled one throws OperationCanceledException.
	/// </summary>
	private void CheckCancel(CancelToken request)
	{
		if (request != null && request.IsCancelled())
		{
			throw new OperationCanceledException();
		}
	}

	/// <summary>
	/// Returns the user name, so lists and logs show the name.
	/// </summary>
	public override string ToString()
	{
		return GetUserName();
	}

	#endregion
}
