namespace Dorveren.Cloud.Printing.UI
{
	partial class StatusFormControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusFormControl));
			this.serviceLabel = new System.Windows.Forms.Label();
			this.serviceGroupBox = new System.Windows.Forms.GroupBox();
			this.reloadButton = new System.Windows.Forms.Button();
			this.stopButton = new System.Windows.Forms.Button();
			this.startButton = new System.Windows.Forms.Button();
			this.serviceStatusTextBox = new System.Windows.Forms.TextBox();
			this.serviceNameTextBox = new System.Windows.Forms.TextBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.loggingGroupBox = new System.Windows.Forms.GroupBox();
			this.viewButton = new System.Windows.Forms.Button();
			this.configureButton = new System.Windows.Forms.Button();
			this.logfileTextBox = new System.Windows.Forms.TextBox();
			this.logfileLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.serviceGroupBox.SuspendLayout();
			this.loggingGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// serviceLabel
			// 
			resources.ApplyResources(this.serviceLabel, "serviceLabel");
			this.serviceLabel.Name = "serviceLabel";
			// 
			// serviceGroupBox
			// 
			resources.ApplyResources(this.serviceGroupBox, "serviceGroupBox");
			this.serviceGroupBox.Controls.Add(this.reloadButton);
			this.serviceGroupBox.Controls.Add(this.stopButton);
			this.serviceGroupBox.Controls.Add(this.startButton);
			this.serviceGroupBox.Controls.Add(this.serviceStatusTextBox);
			this.serviceGroupBox.Controls.Add(this.serviceNameTextBox);
			this.serviceGroupBox.Controls.Add(this.statusLabel);
			this.serviceGroupBox.Controls.Add(this.serviceLabel);
			this.serviceGroupBox.Name = "serviceGroupBox";
			this.serviceGroupBox.TabStop = false;
			// 
			// reloadButton
			// 
			resources.ApplyResources(this.reloadButton, "reloadButton");
			this.reloadButton.Name = "reloadButton";
			this.reloadButton.UseVisualStyleBackColor = true;
			this.reloadButton.Click += new System.EventHandler(this.reloadButton_Click);
			// 
			// stopButton
			// 
			resources.ApplyResources(this.stopButton, "stopButton");
			this.stopButton.Name = "stopButton";
			this.stopButton.UseVisualStyleBackColor = true;
			this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
			// 
			// startButton
			// 
			resources.ApplyResources(this.startButton, "startButton");
			this.startButton.Name = "startButton";
			this.startButton.UseVisualStyleBackColor = true;
			this.startButton.Click += new System.EventHandler(this.startButton_Click);
			// 
			// serviceStatusTextBox
			// 
			resources.ApplyResources(this.serviceStatusTextBox, "serviceStatusTextBox");
			this.serviceStatusTextBox.Name = "serviceStatusTextBox";
			this.serviceStatusTextBox.ReadOnly = true;
			this.serviceStatusTextBox.TabStop = false;
			// 
			// serviceNameTextBox
			// 
			resources.ApplyResources(this.serviceNameTextBox, "serviceNameTextBox");
			this.serviceNameTextBox.Name = "serviceNameTextBox";
			this.serviceNameTextBox.ReadOnly = true;
			this.serviceNameTextBox.TabStop = false;
			// 
			// statusLabel
			// 
			resources.ApplyResources(this.statusLabel, "statusLabel");
			this.statusLabel.Name = "statusLabel";
			// 
			// loggingGroupBox
			// 
			resources.ApplyResources(this.loggingGroupBox, "loggingGroupBox");
			this.loggingGroupBox.Controls.Add(this.viewButton);
			this.loggingGroupBox.Controls.Add(this.configureButton);
			this.loggingGroupBox.Controls.Add(this.logfileTextBox);
			this.loggingGroupBox.Controls.Add(this.logfileLabel);
			this.loggingGroupBox.Name = "loggingGroupBox";
			this.loggingGroupBox.TabStop = false;
			// 
			// viewButton
			// 
			resources.ApplyResources(this.viewButton, "viewButton");
			this.viewButton.Name = "viewButton";
			this.viewButton.UseVisualStyleBackColor = true;
			this.viewButton.Click += new System.EventHandler(this.viewButton_Click);
			// 
			// configureButton
			// 
			resources.ApplyResources(this.configureButton, "configureButton");
			this.configureButton.Name = "configureButton";
			this.configureButton.UseVisualStyleBackColor = true;
			this.configureButton.Click += new System.EventHandler(this.configureButton_Click);
			// 
			// logfileTextBox
			// 
			resources.ApplyResources(this.logfileTextBox, "logfileTextBox");
			this.logfileTextBox.Name = "logfileTextBox";
			this.logfileTextBox.ReadOnly = true;
			this.logfileTextBox.TabStop = false;
			// 
			// logfileLabel
			// 
			resources.ApplyResources(this.logfileLabel, "logfileLabel");
			this.logfileLabel.Name = "logfileLabel";
			// 
			// versionLabel
			// 
			resources.ApplyResources(this.versionLabel, "versionLabel");
			this.versionLabel.ForeColor = System.Drawing.SystemColors.GrayText;
			this.versionLabel.Name = "versionLabel";
			// 
			// StatusFormControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.loggingGroupBox);
			this.Controls.Add(this.serviceGroupBox);
			this.MinimumSize = new System.Drawing.Size(378, 354);
			this.Name = "StatusFormControl";
			this.serviceGroupBox.ResumeLayout(false);
			this.serviceGroupBox.PerformLayout();
			this.loggingGroupBox.ResumeLayout(false);
			this.loggingGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label serviceLabel;
		private System.Windows.Forms.GroupBox serviceGroupBox;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.GroupBox loggingGroupBox;
		private System.Windows.Forms.Label logfileLabel;
		internal System.Windows.Forms.Button viewButton;
		internal System.Windows.Forms.Button configureButton;
		internal System.Windows.Forms.TextBox logfileTextBox;
		internal System.Windows.Forms.Button reloadButton;
		internal System.Windows.Forms.Button stopButton;
		internal System.Windows.Forms.Button startButton;
		internal System.Windows.Forms.TextBox serviceStatusTextBox;
		internal System.Windows.Forms.TextBox serviceNameTextBox;
		private System.Windows.Forms.Label versionLabel;
	}
}
