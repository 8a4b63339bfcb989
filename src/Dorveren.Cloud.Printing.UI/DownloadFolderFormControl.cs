/*
 * Binds the folder settings form to a DownloadFolderFormView: each edit in a text box or check box
 * is written straight into the view, which stores it on the node, and the buttons forward clicks
 * to the view. Validation runs only inside the view's ValidateChildren call. During that call each
 * text box's Validating handler asks the view for an error message. A failure marks the box in the
 * ErrorProvider and disables enabledCheckBox. The Validated handlers clear the mark and re-enable
 * the check box once no box holds an error.
 */
namespace Dorveren.Cloud.Printing.UI
{
	using System;
	using System.Windows.Forms;

	using Dorveren.Cloud.Printing.UI.Properties;
	
	using Microsoft.ManagementConsole;

	/// <summary>
	/// The form view control for a Download Folder.
	/// </summary>
	public class DownloadFolderFormControl : UserControl, IFormViewControl
	{
		/// <summary>
		/// Set in Initialize; every handler calls through it, so no handler may run before
		/// Initialize. The as-cast leaves it null when a different FormView is passed.
		/// </summary>
		DownloadFolderFormView view;

		private System.ComponentModel.IContainer components;
		private Panel mainPanel;
		private GroupBox targetGroupBox;
		private Label targetLabel;
		private GroupBox sourceGroupBox;
		private Label archiveLabel;
		private Label sourceLabel;
		internal CheckBox enabledCheckBox;
		internal TextBox sourceTextBox;
		internal Button sourceButton;
		internal CheckBox archiveCheckBox;
		internal TextBox archiveTextBox;
		internal Button archiveButton;
		internal TextBox targetTextBox;
		internal Button targetButton;
		internal CheckBox overwriteCheckBox;
		internal Button testButton;
		internal Button saveButton;
		internal Button revertButton;
		internal FolderBrowserDialog folderBrowserDialog;
		internal ErrorProvider errorProvider;

		/// <summary>
		/// Constructs the form view control with default settings.
		/// </summary>
		public DownloadFolderFormControl()
		{
			this.Dock = DockStyle.Fill;
			this.InitializeComponent();
		}

		/// <inheritdoc />
		public void Initialize(FormView view)
		{
			this.view = view as DownloadFolderFormView;
			this.sourceButton.Visible = false;
			this.archiveButton.Visible = false;
		}

		#region Event Handlers

		/// <summary>
		/// Handled on Click rather than CheckedChanged, so UpdateUI setting Checked from the model
		/// does not write the value back to the view.
		/// </summary>
		private void enabledCheckBox_Click(object sender, EventArgs e)
		{
			this.view.IsEnabled = this.enabledCheckBox.Checked;
		}

		/// <summary>
		/// The stored DoArchive value is set before the text box changes, so the view's Validate
		/// sees the new flag.
		/// </summary>
		private void archiveCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.view.DoArchive = archiveCheckBox.Checked;
			if (this.archiveCheckBox.Checked)
			{
				this.archiveButton.Enabled = true;
				// The box is enabled before its text is set, so archiveTextBox_TextChanged writes
				// the stored folder through.
				this.archiveTextBox.Enabled = true;
				this.archiveTextBox.Text = this.view.ArchiveFolder;
			}
			else
			{
				this.archiveButton.Enabled = false;
				// The box is disabled before its text is cleared, so archiveTextBox_TextChanged
				// ignores the empty text and the stored ArchiveFolder survives unchecking.
				this.archiveTextBox.Enabled = false;
				this.archiveTextBox.Text = string.Empty;
			}
		}

		private void overwriteCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.view.DoOverwrite = this.overwriteCheckBox.Checked;
		}

		private void sourceTextBox_TextChanged(object sender, EventArgs e)
		{
			this.view.SourceFolder = this.sourceTextBox.Text;
		}

		private void archiveTextBox_TextChanged(object sender, EventArgs e)
		{
			if (this.archiveTextBox.Enabled)
			{
				this.view.ArchiveFolder = this.archiveTextBox.Text;
			}
		}

		private void targetTextBox_TextChanged(object sender, EventArgs e)
		{
			this.view.TargetFolder = this.targetTextBox.Text;
		}
		
		private void sourceButton_Click(object sender, EventArgs e)
		{
			this.view.BrowseSourceFolder();
		}

		private void archiveButton_Click(object sender, EventArgs e)
		{
			this.view.BrowseArchiveFolder();
		}

		private void targetButton_Click(object sender, EventArgs e)
		{
			this.view.BrowseTargetFolder();
		}
		
		private void testButton_Click(object sender, EventArgs e)
		{
			this.view.TestFolders();
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			this.view.DoSave();
		}

		private void revertButton_Click(object sender, EventArgs e)
		{
			this.view.DoRevert();
		}
		
		private void sourceTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetErrorAndCancelEvent(this.view.ValidateSource(), this.sourceTextBox, e);
		}

		private void sourceTextBox_Validated(object sender, EventArgs e)
		{
			ResetError(this.sourceTextBox);
		}

		private void archiveTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Returning without cancelling lets Validated run, which clears any error left on this
			// box from when archiving was on.
			if (!this.archiveCheckBox.Checked)
			{
				return;
			}

			SetErrorAndCancelEvent(this.view.ValidateArchive(), this.archiveTextBox, e);
		}

		private void archiveTextBox_Validated(object sender, EventArgs e)
		{
			ResetError(this.archiveTextBox);
		}

		private void targetTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SetErrorAndCancelEvent(this.view.ValidateTarget(), this.targetTextBox, e);
		}

		private void targetTextBox_Validated(object sender, EventArgs e)
		{
			ResetError(this.targetTextBox);
		}

		/// <summary>
		/// Set during the view's ValidateChildren call. Mono also validates on every focus change,
		/// whatever AutoValidate says, and a cancel there would keep the focus in an invalid box.
		/// </summary>
		private bool validatingChildren;

		/// <inheritdoc />
		public override bool ValidateChildren()
		{
			// The flag is raised only around the base call, so Validating and Validated events
			// raised at any other time do nothing.
			this.validatingChildren = true;
			bool valid = base.ValidateChildren();
			this.validatingChildren = false;
			return valid;
		}

		private void SetErrorAndCancelEvent(string message, Control control, System.ComponentModel.CancelEventArgs args)
		{
			// An empty or null message counts as valid, and then the event is left uncancelled so
			// Validated follows.
			if (this.validatingChildren && !string.IsNullOrEmpty(message))
			{
				this.errorProvider.SetError(control, message);
				this.errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
				args.Cancel = true;
				// The check box stays disabled until ResetError finds all three boxes clear.
				this.enabledCheckBox.Enabled = false;
			}
		}

		private void ResetError(Control control)
		{
			if (!this.validatingChildren)
			{
				return;
			}
			// Only this box's error is cleared here; a still-invalid box keeps the check box
			// disabled. For example, with an invalid source and a valid target, the target's
			// Validated handler clears the target and then stops at the source's message.
			this.errorProvider.SetError(control, string.Empty);
			
			// Confirm no other fields are still in error; after we reset this one
			foreach (var c in new Control[] { this.sourceTextBox, this.targetTextBox, this.archiveTextBox })
			{
				if (!string.IsNullOrEmpty(this.errorProvider.GetError(c)))
				{
					return;
				}
			}

			this.enabledCheckBox.Enabled = true;
		}
		#endregion

		#region Component Designer generated code

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// AutoValidate.Disable, set near the end, stops WinForms from validating on focus changes,
		/// so validation runs through ValidateChildren.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadFolderFormControl));
			this.mainPanel = new Panel();
			this.saveButton = new Button();
			this.revertButton = new Button();
			this.testButton = new Button();
			this.targetGroupBox = new GroupBox();
			this.overwriteCheckBox = new CheckBox();
			this.targetTextBox = new TextBox();
			this.targetButton = new Button();
			this.targetLabel = new Label();
			this.sourceGroupBox = new GroupBox();
			this.archiveCheckBox = new CheckBox();
			this.archiveTextBox = new TextBox();
			this.archiveButton = new Button();
			this.archiveLabel = new Label();
			this.sourceTextBox = new TextBox();
			this.sourceButton = new Button();
			this.sourceLabel = new Label();
			this.enabledCheckBox = new CheckBox();
			this.folderBrowserDialog = new FolderBrowserDialog();
			this.errorProvider = new ErrorProvider(this.components);
			this.mainPanel.SuspendLayout();
			this.targetGroupBox.SuspendLayout();
			this.sourceGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Controls.Add(this.saveButton);
			this.mainPanel.Controls.Add(this.revertButton);
			this.mainPanel.Controls.Add(this.testButton);
			this.mainPanel.Controls.Add(this.targetGroupBox);
			this.mainPanel.Controls.Add(this.sourceGroupBox);
			this.mainPanel.Controls.Add(this.enabledCheckBox);
			this.mainPanel.Name = "mainPanel";
			// 
			// saveButton
			// 
			resources.ApplyResources(this.saveButton, "saveButton");
			this.saveButton.Name = "saveButton";
			this.saveButton.UseVisualStyleBackColor = true;
			this.saveButton.Click += new EventHandler(this.saveButton_Click);
			// 
			// revertButton
			// 
			resources.ApplyResources(this.revertButton, "revertButton");
			this.revertButton.Name = "revertButton";
			this.revertButton.UseVisualStyleBackColor = true;
			this.revertButton.Click += new EventHandler(this.revertButton_Click);
			// 
			// testButton
			// 
			resources.ApplyResources(this.testButton, "testButton");
			this.testButton.Name = "testButton";
			this.testButton.UseVisualStyleBackColor = true;
			this.testButton.Click += new EventHandler(this.testButton_Click);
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
			this.overwriteCheckBox.CheckedChanged += new EventHandler(this.overwriteCheckBox_CheckedChanged);
			// 
			// targetTextBox
			// 
			resources.ApplyResources(this.targetTextBox, "targetTextBox");
			this.targetTextBox.Name = "targetTextBox";
			this.targetTextBox.TextChanged += new EventHandler(this.targetTextBox_TextChanged);
			this.targetTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.targetTextBox_Validating);
			this.targetTextBox.Validated += new EventHandler(this.targetTextBox_Validated);
			// 
			// targetButton
			// 
			resources.ApplyResources(this.targetButton, "targetButton");
			this.targetButton.Name = "targetButton";
			this.targetButton.UseVisualStyleBackColor = true;
			this.targetButton.Click += new EventHandler(this.targetButton_Click);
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
			this.archiveCheckBox.CheckedChanged += new EventHandler(this.archiveCheckBox_CheckedChanged);
			// 
			// archiveTextBox
			// 
			resources.ApplyResources(this.archiveTextBox, "archiveTextBox");
			this.archiveTextBox.Name = "archiveTextBox";
			this.archiveTextBox.TextChanged += new EventHandler(this.archiveTextBox_TextChanged);
			this.archiveTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.archiveTextBox_Validating);
			this.archiveTextBox.Validated += new EventHandler(this.archiveTextBox_Validated);
			// 
			// archiveButton
			// 
			resources.ApplyResources(this.archiveButton, "archiveButton");
			this.archiveButton.Name = "archiveButton";
			this.archiveButton.UseVisualStyleBackColor = true;
			this.archiveButton.Click += new EventHandler(this.archiveButton_Click);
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
			this.sourceTextBox.TextChanged += new EventHandler(this.sourceTextBox_TextChanged);
			this.sourceTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.sourceTextBox_Validating);
			this.sourceTextBox.Validated += new EventHandler(this.sourceTextBox_Validated);
			// 
			// sourceButton
			// 
			resources.ApplyResources(this.sourceButton, "sourceButton");
			this.sourceButton.Name = "sourceButton";
			this.sourceButton.UseVisualStyleBackColor = true;
			this.sourceButton.Click += new EventHandler(this.sourceButton_Click);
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
			this.enabledCheckBox.Click += new EventHandler(this.enabledCheckBox_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// DownloadFolderFormControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoValidate = AutoValidate.Disable;
			this.Controls.Add(this.mainPanel);
			this.Name = "DownloadFolderFormControl";
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			this.targetGroupBox.ResumeLayout(false);
			this.targetGroupBox.PerformLayout();
			this.sourceGroupBox.ResumeLayout(false);
			this.sourceGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
