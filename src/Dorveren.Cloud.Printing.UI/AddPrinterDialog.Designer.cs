namespace Dorveren.Cloud.Printing.UI
{
    partial class AddPrinterDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPrinterDialog));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.introLabel = new System.Windows.Forms.Label();
            this.uncPathLabel = new System.Windows.Forms.Label();
            this.uncPathComboBox = new System.Windows.Forms.ComboBox();
            this.printersRetriever = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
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
            // uncPathComboBox
            // 
            this.uncPathComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.uncPathComboBox, "uncPathComboBox");
            this.uncPathComboBox.Name = "uncPathComboBox";
            this.uncPathComboBox.TextChanged += new System.EventHandler(this.uncPathComboBox_TextChanged);
            // 
            // printersRetriever
            // 
            this.printersRetriever.DoWork += new System.ComponentModel.DoWorkEventHandler(this.printersRetriever_DoWork);
            this.printersRetriever.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.printersRetriever_Completed);
            // 
            // AddPrinterDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.uncPathComboBox);
            this.Controls.Add(this.uncPathLabel);
            this.Controls.Add(this.introLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Name = "AddPrinterDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label introLabel;
        private System.Windows.Forms.Label uncPathLabel;
        internal System.Windows.Forms.ComboBox uncPathComboBox;
        private System.ComponentModel.BackgroundWorker printersRetriever;
    }
}
