/*
 * Runs a command that calls A on its tag when the tag is an Hv, then sets an optional
 * ManualResetEvent so that a thread blocked on it can continue. Only the constructor taking an
 * event stores one; the other constructor leaves it null.
 */
using System.Threading;
using TorbeRo.Client.Command;
namespace TorbeRo.Client {
    public class SignalingCommand: CommandBase {
        public SignalingCommand(CloudNode child, StorageFolder parent) : base(child, parent) {
        }
        public SignalingCommand(object child,  System.Threading.ManualResetEvent initiatorEvent): base(child) {
            this.SetInitiatorEvent(initiatorEvent);
        }
        protected override void Execute()
        {
            // The tag step runs before the signal, so a waiting thread is released only after A
            // returns.
            if (this.Tag is Hv) {
                Hv stream = (Hv)this.Tag;
                stream.A();
            }
            SignalInitiator();
        }
        #region Properties
        public System.Threading.ManualResetEvent GetInitiatorEvent() {
            return this.initiatorEvent;
        }
        public void SetInitiatorEvent(System.Threading.ManualResetEvent value) {
            this.initiatorEvent = value;
        }
        #endregion
        #region Methods
        #region Private Methods
        /// <summary>
        /// A null event means nothing waits, so nothing is set.
        /// </summary>
        private void SignalInitiator() {
            if ((this.GetInitiatorEvent() != null)) {
                this.GetInitiatorEvent().Set();
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Set by the second constructor or SetInitiatorEvent.
        /// </summary>
        private System.Threading.ManualResetEvent initiatorEvent;

        /// <summary>
        /// No kind is named: its version's base gave such a command the first kind, Wait.
        /// </summary>
        public override CommandType CommandKind() { return CommandType.Wait; }

    }
}
