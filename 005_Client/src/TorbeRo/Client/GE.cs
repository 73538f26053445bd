using System.Threading;
using TorbeRo.Client.Command;
using fZ = CommandBase;
using gx = CloudNode;
using HA = StorageFolder;
namespace TorbeRo.Client {
    public class GE: fZ {
        public GE(gx child, HA parent) : base(child, parent) {
        }
        public GE(object child,  System.Threading.ManualResetEvent initiatorEvent): base(child) {
            this.A(initiatorEvent);
        }
        protected override void Execute()
        {
            if (this.Tag is Hv) {
                Hv stream = (Hv)this.Tag;
                stream.A();
            }
            // Runs after any Hv stream's A() call, so the waiting thread resumes only once that
            // call returns.
            SignalInitiator();
        }
        #region Properties
        public System.Threading.ManualResetEvent A() {
            return this.BJJ;
        }
        public void A(System.Threading.ManualResetEvent value) {
            this.BJJ = value;
        }
        #endregion
        #region Methods
        #region Private Methods
        private void SignalInitiator() {
            // A null event means no thread is waiting, so nothing is signalled.
            if ((this.A() != null)) {
                this.A().Set();
            }
        }
        #endregion
        #endregion
        private System.Threading.ManualResetEvent BJJ;

        /// <summary>
        /// No kind is named: its version's base gave such a command the first kind, Wait.
        /// </summary>
        public override CommandType CommandKind() { return CommandType.Wait; }

    }
}
