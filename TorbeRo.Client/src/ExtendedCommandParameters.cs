/// <summary>
/// Extends the copy parameters with a further PendingCounter, read by Header() and set by
/// SetHeader(), kept apart from the inherited Provider().
/// </summary>
public class ExtendedCommandParameters : CopySettings, IHeaderProvider {

		private PendingCounter header;

		#region Constructors

		public ExtendedCommandParameters() {}

		public ExtendedCommandParameters(string path, StorageFolder target): base(path, target) {}

		#endregion

		public PendingCounter Header() {
			return header;
		}

		public void SetHeader(PendingCounter e) {
			header = e;
		}
		
	}
