namespace TorbeRo.Drive.UI.Controls
{
    partial class AccountComboBox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccountComboBox));
            this.imageComboBox = new ImageComboBox();
            this.SuspendLayout();
            // 
            // imageComboBox
            // 
            resources.ApplyResources(this.imageComboBox, "imageComboBox");
            this.imageComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.imageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.imageComboBox.FormattingEnabled = true;
            this.imageComboBox.Name = "imageComboBox";
            this.imageComboBox.DropDown += new System.EventHandler(this.imageComboBox_DropDown);
            this.imageComboBox.SelectedIndexChanged += new System.EventHandler(this.imageComboBox_SelectedIndexChanged);
            this.imageComboBox.DropDownClosed += new System.EventHandler(this.imageComboBox_DropDownClosed);
            // 
            // AccountComboBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.imageComboBox);
            this.Name = "AccountComboBox";
            this.ResumeLayout(false);

        }

        #endregion

        private ImageComboBox imageComboBox;

    }
}
