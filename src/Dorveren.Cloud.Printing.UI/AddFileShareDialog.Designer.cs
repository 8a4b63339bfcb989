namespace Dorveren.Cloud.Printing.UI
{
    partial class AddFileShareDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddFileShareDialog));
            this.introLabel = new System.Windows.Forms.Label();
            this.uncPathLabel = new System.Windows.Forms.Label();
            this.uncPathText = new System.Windows.Forms.TextBox();
            this.overwriteExistingCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // introLabel
            // 
            resources.ApplyResources(this.introLabel, "introLabel");
            this.introLabel.Name = "introLabel";
            // 
            // uncPathLabel
            // 
            resources.ApplyResources(this.uncPathLabel, "uncPathLabel");
            this.uncPathLabel.Name = "uncPathLabel";
            // 
            // uncPathText
            // 
            resources.ApplyResources(this.uncPathText, "uncPathText");
            this.uncPathText.Name = "uncPathText";
            this.uncPathText.TextChanged += new System.EventHandler(this.uncPathText_TextChanged);
            // 
            // overwriteExistingCheckBox
            // 
            resources.ApplyResources(this.overwriteExistingCheckBox, "overwriteExistingCheckBox");
            this.overwriteExistingCheckBox.Checked = true;
            this.overwriteExistingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.overwriteExistingCheckBox.Name = "overwriteExistingCheckBox";
            this.overwriteExistingCheckBox.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.CausesValidation = false;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // AddFileShareDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.overwriteExistingCheckBox);
            this.Controls.Add(this.uncPathText);
            this.Controls.Add(this.uncPathLabel);
            this.Controls.Add(this.introLabel);
            this.Name = "AddFileShareDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label introLabel;
        private System.Windows.Forms.Label uncPathLabel;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        internal System.Windows.Forms.TextBox uncPathText;
        internal System.Windows.Forms.CheckBox overwriteExistingCheckBox;
    }
}
