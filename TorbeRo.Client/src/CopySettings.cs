/// <summary>
/// Holds a mutable set of operation parameters: a path, a target folder, an enabled flag and five
/// further object references. Each value is read by a parameterless method and replaced by a
/// same-named one-argument method. Constructors fill only path and target, so every other field
/// keeps its default, null or false, until its setter is called.
/// </summary>
public class CopySettings : OperationParams {

		private TorbeRo.Client.Command.Parameters.ExistState existState;
		private string path;
		private StorageFolder target;
		private bool isEnabled;
		private IOFile account;
		private PendingCounter provider;
		private ItemCache profile;
		private HeaderSet callback;

		#region Constructors

		/// <summary>
		/// Leaves every field at its default, so each getter returns null or false until set.
		/// </summary>
		public CopySettings() {}

		/// <summary>
		/// Chains with a null target, so Target() returns null unless set later.
		/// </summary>
		public CopySettings(string path): this(path, null) {}

		public CopySettings(string path, StorageFolder target) {
			Path(path);
			Target(target);
		}

		#endregion

		public TorbeRo.Client.Command.Parameters.ExistState ExistState() {
			return existState;
		}

		public void ExistState(TorbeRo.Client.Command.Parameters.ExistState e) {
			existState = e;
		}

		public string Path() {
			return path;
		}

		public void Path(string e) {
			path = e;
		}

		public StorageFolder Target() {
			return target;
		}

		public void Target(StorageFolder e) {
			target = e;
		}

		public bool IsEnabled() {
			return isEnabled;
		}

		public void IsEnabled(bool e) {
			isEnabled = e;
		}

		public IOFile Account() {
			return account;
		}

		public void Account(IOFile e) {
			account = e;
		}

		public PendingCounter Provider() {
			return provider;
		}

		public void Provider(PendingCounter e) {
			provider = e;
		}

		public ItemCache Profile() {
			return profile;
		}

		public void Profile(ItemCache e) {
			profile = e;
		}

		public HeaderSet Callback() {
			return callback;
		}

		public void Callback(HeaderSet e) {
			callback = e;
		}

	}
