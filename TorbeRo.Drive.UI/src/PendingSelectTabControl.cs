/*
 * Tab control that can cancel one tab change. Callers store the tab to return to with
 * SetPendingTab and then set the pending flag. The next SelectedIndexChanged then selects that
 * stored tab again instead of passing the change on to subscribers.
 */
using System.Windows.Forms;

public class PendingSelectTabControl : TabControl
    {
        private System.ComponentModel.IContainer components;

        private bool _selectionChanging = false;

        private TabPage _previousPage = null;

        public PendingSelectTabControl()
        {
            this.InitializeComponent();
        }

        public bool GetSelectionPending()
        {
            return this._selectionChanging;
        }

        public void SetSelectionPending(bool value)
        {
            this._selectionChanging = value;
        }

        public TabPage GetPendingTab()
        {
            return this._previousPage;
        }

        public void SetPendingTab(TabPage page)
        {
            this._previousPage = page;
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            if(this._selectionChanging)
            {
                // The flag is cleared before SelectedTab is assigned. That assignment raises this
                // override again, and with the flag already false it goes to the base handler
                // instead of looping.
                this._selectionChanging = false;
                this.SelectedTab = this._previousPage;
                return;
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
