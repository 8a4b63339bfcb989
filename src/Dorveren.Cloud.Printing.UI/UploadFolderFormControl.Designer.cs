namespace Dorveren.Cloud.Printing.UI {
	partial class UploadFolderFormControl {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadFolderFormControl));
			this.mainPanel = new System.Windows.Forms.Panel();
			this.revertButton = new System.Windows.Forms.Button();
			this.saveButton = new System.Windows.Forms.Button();
			this.testButton = new System.Windows.Forms.Button();
			this.targetGroupBox = new System.Windows.Forms.GroupBox();
			this.overwriteCheckBox = new System.Windows.Forms.CheckBox();
			this.targetTextBox = new System.Windows.Forms.TextBox();
			this.targetButton = new System.Windows.Forms.Button();
			this.targetLabel = new System.Windows.Forms.Label();
			this.sourceGroupBox = new System.Windows.Forms.GroupBox();
			this.archiveCheckBox = new System.Windows.Forms.CheckBox();
			this.archiveTextBox = new System.Windows.Forms.TextBox();
			this.archiveButton = new System.Windows.Forms.Button();
			this.archiveLabel = new System.Windows.Forms.Label();
			this.sourceTextBox = new System.Windows.Forms.TextBox();
			this.sourceButton = new System.Windows.Forms.Button();
			this.sourceLabel = new System.Windows.Forms.Label();
			this.enabledCheckBox = new System.Windows.Forms.CheckBox();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.mainPanel.SuspendLayout();
			this.targetGroupBox.SuspendLayout();
			this.sourceGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Controls.Add(this.revertButton);
			this.mainPanel.Controls.Add(this.saveButton);
			this.mainPanel.Controls.Add(this.testButton);
			this.mainPanel.Controls.Add(this.targetGroupBox);
			this.mainPanel.Controls.Add(this.sourceGroupBox);
			this.mainPanel.Controls.Add(this.enabledCheckBox);
			this.mainPanel.Name = "mainPanel";
			// 
			// revertButton
			// 
			resources.ApplyResources(this.revertButton, "revertButton");
			this.revertButton.Name = "revertButton";
			this.revertButton.UseVisualStyleBackColor = true;
			this.revertButton.Click += new System.EventHandler(this.revertButton_Click);
			// 
			// saveButton
			// 
			resources.ApplyResources(this.saveButton, "saveButton");
			this.saveButton.Name = "saveButton";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			// 
			// testButton
			// 
			resources.ApplyResources(this.testButton, "testButton");
			this.testButton.Name = "testButton";
			this.testButton.UseVisualStyleBackColor = true;
			this.testButton.Click += new System.EventHandler(this.testButton_Click);
			// 
			// targetGroupBox
			// 
			resources.ApplyResources(this.targetGroupBox, "targetGroupBox");
			this.targetGroupBox.Controls.Add(this.overwriteCheckBox);
			this.targetGroupBox.Controls.Add(this.targetTextBox);
			this.targetGroupBox.Controls.Add(this.targetButton);
			this.targetGroupBox.Controls.Add(this.targetLabel);
			this.targetGroupBox.Name = "targetGroupBox";
			this.targetGroupBox.TabStop = false;
			// 
			// overwriteCheckBox
			// 
			resources.ApplyResources(this.overwriteCheckBox, "overwriteCheckBox");
			this.overwriteCheckBox.Name = "overwriteCheckBox";
			this.overwriteCheckBox.UseVisualStyleBackColor = true;
			this.overwriteCheckBox.CheckedChanged += new System.EventHandler(this.overwriteCheckBox_CheckedChanged);
			// 
			// targetTextBox
			// 
			resources.ApplyResources(this.targetTextBox, "targetTextBox");
			this.targetTextBox.Name = "targetTextBox";
			this.targetTextBox.TextChanged += new System.EventHandler(this.targetTextBox_TextChanged);
			this.targetTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.targetTextBox_Validating);
			this.targetTextBox.Validated += new System.EventHandler(this.targetTextBox_Validated);
			// 
			// targetButton
			// 
			resources.ApplyResources(this.targetButton, "targetButton");
			this.targetButton.Name = "targetButton";
			this.targetButton.UseVisualStyleBackColor = true;
			this.targetButton.Click += new System.EventHandler(this.targetButton_Click);
			// 
			// targetLabel
			// 
			resources.ApplyResources(this.targetLabel, "targetLabel");
			this.targetLabel.Name = "targetLabel";
			// 
			// sourceGroupBox
			// 
			resources.ApplyResources(this.sourceGroupBox, "sourceGroupBox");
			this.sourceGroupBox.Controls.Add(this.archiveCheckBox);
			this.sourceGroupBox.Controls.Add(this.archiveTextBox);
			this.sourceGroupBox.Controls.Add(this.archiveButton);
			this.sourceGroupBox.Controls.Add(this.archiveLabel);
			this.sourceGroupBox.Controls.Add(this.sourceTextBox);
			this.sourceGroupBox.Controls.Add(this.sourceButton);
			this.sourceGroupBox.Controls.Add(this.sourceLabel);
			this.sourceGroupBox.Name = "sourceGroupBox";
			this.sourceGroupBox.TabStop = false;
			// 
			// archiveCheckBox
			// 
			resources.ApplyResources(this.archiveCheckBox, "archiveCheckBox");
			this.archiveCheckBox.Name = "archiveCheckBox";
			this.archiveCheckBox.UseVisualStyleBackColor = true;
			this.archiveCheckBox.CheckedChanged += new System.EventHandler(this.archiveCheckBox_CheckedChanged);
			// 
			// archiveTextBox
			// 
			resources.ApplyResources(this.archiveTextBox, "archiveTextBox");
			this.archiveTextBox.Name = "archiveTextBox";
			this.archiveTextBox.TextChanged += new System.EventHandler(this.archiveTextBox_TextChanged);
			this.archiveTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.archiveTextBox_Validating);
			this.archiveTextBox.Validated += new System.EventHandler(this.archiveTextBox_Validated);
			// 
			// archiveButton
			// 
			resources.ApplyResources(this.archiveButton, "archiveButton");
			this.archiveButton.Name = "archiveButton";
			this.archiveButton.UseVisualStyleBackColor = true;
			this.archiveButton.Click += new System.EventHandler(this.archiveButton_Click);
			// 
			// archiveLabel
			// 
			resources.ApplyResources(this.archiveLabel, "archiveLabel");
			this.archiveLabel.Name = "archiveLabel";
			// 
			// sourceTextBox
			// 
			resources.ApplyResources(this.sourceTextBox, "sourceTextBox");
			this.sourceTextBox.Name = "sourceTextBox";
			this.sourceTextBox.TextChanged += new System.EventHandler(this.sourceTextBox_TextChanged);
			this.sourceTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.sourceTextBox_Validating);
			this.sourceTextBox.Validated += new System.EventHandler(this.sourceTextBox_Validated);
			// 
			// sourceButton
			// 
			resources.ApplyResources(this.sourceButton, "sourceButton");
			this.sourceButton.Name = "sourceButton";
			this.sourceButton.UseVisualStyleBackColor = true;
			this.sourceButton.Click += new System.EventHandler(this.sourceButton_Click);
			// 
			// sourceLabel
			// 
			resources.ApplyResources(this.sourceLabel, "sourceLabel");
			this.sourceLabel.Name = "sourceLabel";
			// 
			// enabledCheckBox
			// 
			resources.ApplyResources(this.enabledCheckBox, "enabledCheckBox");
			this.enabledCheckBox.Name = "enabledCheckBox";
			this.enabledCheckBox.UseVisualStyleBackColor = true;
			this.enabledCheckBox.Click += new System.EventHandler(this.enabledCheckBox_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// UploadFolderFormControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
			this.Controls.Add(this.mainPanel);
			this.Name = "UploadFolderFormControl";
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			this.targetGroupBox.ResumeLayout(false);
			this.targetGroupBox.PerformLayout();
			this.sourceGroupBox.ResumeLayout(false);
			this.sourceGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.GroupBox targetGroupBox;
		private System.Windows.Forms.Label targetLabel;
		private System.Windows.Forms.GroupBox sourceGroupBox;
		private System.Windows.Forms.Label archiveLabel;
		private System.Windows.Forms.Label sourceLabel;
		internal System.Windows.Forms.CheckBox enabledCheckBox;
		internal System.Windows.Forms.TextBox sourceTextBox;
		internal System.Windows.Forms.Button sourceButton;
		internal System.Windows.Forms.CheckBox archiveCheckBox;
		internal System.Windows.Forms.TextBox archiveTextBox;
		internal System.Windows.Forms.Button archiveButton;
		internal System.Windows.Forms.TextBox targetTextBox;
		internal System.Windows.Forms.Button targetButton;
		internal System.Windows.Forms.CheckBox overwriteCheckBox;
		internal System.Windows.Forms.Button testButton;
		internal System.Windows.Forms.Button revertButton;
		internal System.Windows.Forms.Button saveButton;
		internal System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		internal System.Windows.Forms.ErrorProvider errorProvider;
	}
}
