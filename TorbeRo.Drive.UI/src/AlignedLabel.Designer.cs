partial class AlignedLabel
{
    private System.ComponentModel.Container components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
                components.Dispose();
            stringFormat.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        BackColor = System.Drawing.SystemColors.Control;
        ResumeLayout(false);
    }
}
