/*
 * Binds the upload-folder form controls to an UploadFolderFormView: each check box and text box
 * change is pushed into the view as it happens, and button clicks call the view's browse, test,
 * save and revert methods. Validation messages come from the view's ValidateSource,
 * ValidateArchive and ValidateTarget, but they are shown through the ErrorProvider only while
 * ValidateChildren is running. As long as any box carries an error, the Enabled check box stays
 * disabled.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Dorveren.Cloud.Printing.UI.Properties;

namespace Dorveren.Cloud.Printing.UI {
	/// <summary>
	/// Summary description for UploadFolderFormControl
	/// </summary>
	public partial class UploadFolderFormControl : UserControl, IFormViewControl {
		private UploadFolderFormView view;

		public UploadFolderFormControl() {
			// Required for Windows Forms
			this.Dock = DockStyle.Fill;
			InitializeComponent();
		}

		#region IFormViewControl Members

		public void Initialize(FormView view) {
			this.view = view as UploadFolderFormView;
			// The target is an LN folder, which the local folder browser cannot pick, so its
			// browse button stays hidden and the folder is typed.
			this.targetButton.Visible = false;
		}

		#endregion

		// event handlers
		#region Event Handlers

		private void enabledCheckBox_Click(object sender, EventArgs e) {
			this.view.IsEnabled = this.enabledCheckBox.Checked;
		}

		private void archiveCheckBox_CheckedChanged(object sender, EventArgs e) {
			// The box is disabled before it is cleared, which keeps archiveTextBox_TextChanged
			// from writing the empty text into the view; unchecking therefore keeps the stored
			// ArchiveFolder, and checking again shows it once more. When checking, the box is
			// enabled first, so the restored text is written back unchanged.
			this.view.DoArchive = this.archiveCheckBox.Checked;
			if (this.archiveCheckBox.Checked) {
				this.archiveButton.Enabled = true;
				this.archiveTextBox.Enabled = true;
				this.archiveTextBox.Text = view.ArchiveFolder;
			} else {
				this.archiveButton.Enabled = false;
				this.archiveTextBox.Enabled = false;
				this.archiveTextBox.Text = string.Empty;
			}
		}

		private void overwriteCheckBox_CheckedChanged(object sender, EventArgs e) {
			this.view.DoOverwrite = this.overwriteCheckBox.Checked;
		}

		private void sourceTextBox_TextChanged(object sender, EventArgs e) {
			this.view.SourceFolder = this.sourceTextBox.Text;
		}

		private void archiveTextBox_TextChanged(object sender, EventArgs e) {
			// Text set while the box is disabled, as happens when archiving is switched off, never
			// reaches the view.
			if (this.archiveTextBox.Enabled) {
				this.view.ArchiveFolder = this.archiveTextBox.Text;
			}
		}

		private void targetTextBox_TextChanged(object sender, EventArgs e) {
			this.view.TargetFolder = this.targetTextBox.Text;
		}

		private void sourceButton_Click(object sender, EventArgs e) {
			this.view.BrowseSourceFolder();
		}

		private void archiveButton_Click(object sender, EventArgs e) {
			this.view.BrowseArchiveFolder();
		}

		private void targetButton_Click(object sender, EventArgs e) {
			this.view.BrowseTargetFolder();
		}

		private void testButton_Click(object sender, EventArgs e) {
			this.view.TestFolders();
		}

		private void saveButton_Click(object sender, EventArgs e) {
			this.view.DoSave();
		}

		private void revertButton_Click(object sender, EventArgs e) {
			this.view.DoRevert();
		}

		private void sourceTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
			this.SetErrorAndCancelEvent(this.view.ValidateSource(), this.sourceTextBox, e);
		}

		private void sourceTextBox_Validated(object sender, EventArgs e) {
			this.ResetError(this.sourceTextBox);
		}

		private void archiveTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
			// With archiving off, the archive box is never flagged, whatever it holds.
			if (!this.archiveCheckBox.Checked) { return; }
			this.SetErrorAndCancelEvent(this.view.ValidateArchive(), this.archiveTextBox, e);
		}

		private void archiveTextBox_Validated(object sender, EventArgs e) {
			this.ResetError(this.archiveTextBox);
		}

		private void targetTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
			this.SetErrorAndCancelEvent(this.view.ValidateTarget(), this.targetTextBox, e);
		}

		private void targetTextBox_Validated(object sender, EventArgs e) {
			this.ResetError(this.targetTextBox);
		}

		/// <summary>
		/// Set during the view's ValidateChildren call. Mono also validates on every focus change,
		/// whatever AutoValidate says, and a cancel there would keep the focus in an invalid box.
		/// </summary>
		private bool validatingChildren;

		public override bool ValidateChildren() {
			this.validatingChildren = true;
			bool valid = base.ValidateChildren();
			this.validatingChildren = false;
			return valid;
		}

		private void SetErrorAndCancelEvent(String message, Control control,
				System.ComponentModel.CancelEventArgs args) {
			// A null or empty message means the field is valid. Outside ValidateChildren nothing
			// is flagged and the event is never cancelled, so focus can always leave the box.
			if (this.validatingChildren && !string.IsNullOrEmpty(message)) {
				errorProvider.SetError(control, message);
				errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
				args.Cancel = true;
				// The Enabled check box stays disabled until ResetError finds every box clear.
				enabledCheckBox.Enabled = false;
			}
		}

		private void ResetError(Control control) {
			// Errors change only inside ValidateChildren, the same condition
			// SetErrorAndCancelEvent uses.
			if (!this.validatingChildren) { return; }
			errorProvider.SetError(control, string.Empty);
			// if there still exist errors then the "Enabled" cannot be reset yet
			Control[] controls = { sourceTextBox, targetTextBox, archiveTextBox };
			// Example: source and target are both flagged, then source becomes valid; target still
			// has an error in the provider, so the method returns and Enabled stays disabled.
			foreach (Control ctrl in controls) {
				if (!string.IsNullOrEmpty(errorProvider.GetError(ctrl))) {
					return;
				}
			}
			this.enabledCheckBox.Enabled = true;
		}

		#endregion
	}
}
