using TorbeRo.Client.SG.MBS;
using TorbeRo.Client.Options;

namespace TorbeRo.Client.SG {
    /// <summary>
    /// WEB Service Factory
    /// </summary>
	public static class WebServiceFactory {
		#region Variables
		/// <summary>
		/// Shared cache across all callers with no locking.
		/// </summary>
		private static MBSSGServiceBase m_sg;
        /// <summary>
        /// Whether to use OwnerID authorization
        /// </summary>
        public static bool UseOwnerIDAuthorization {
            get;
            set;
        }
        static WebServiceFactory() {
            UseOwnerIDAuthorization = true;
        }

		#endregion

	    /// <summary>
		/// Gets the sg.
		/// </summary>
		/// <param name="sgsettings">The SG settings.</param>
		/// <returns></returns>
		public static MBSSGServiceBase GetSG(SGSettings sgsettings) {
			// The cached instance is rebuilt only when the settings reference changes;
			// UseOwnerIDAuthorization changing later has no effect until different settings are
			// passed.
			if (m_sg == null || m_sg.SGSettings != sgsettings) {
                if (UseOwnerIDAuthorization) {
                    m_sg = new MBSSGService2(sgsettings);
                } else {
                    m_sg = new MBSSGService(sgsettings);
                }
			}
			return m_sg;
		}

	}
}
