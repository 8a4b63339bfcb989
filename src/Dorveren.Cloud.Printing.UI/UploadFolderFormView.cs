using System;
using System.Windows.Forms;
using Dorveren.Cloud.Printing.UI.Properties;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// "Upload Folder" specific parts of the Form view that is shown when an UploadFolderNode is selected
    /// in the scope pane.
    /// </summary>
    public class UploadFolderFormView : TransferFolderFormView
    {
        /// <summary>
        /// Set in OnInitialize from the form's Control; every other member assumes it is an
        /// UploadFolderFormControl and so is not null.
        /// </summary>
        private UploadFolderFormControl control;

        /// <summary>
        /// Overrides <see cref="Microsoft.ManagementConsole.FormView.OnInitialize"/>
        /// </summary>
        protected override void OnInitialize(Microsoft.ManagementConsole.AsyncStatus status)
        {
            base.OnInitialize(status);
            control = Control as UploadFolderFormControl;
            // The inherited node field is what OnShutdown unsubscribes from, so it has to be
            // assigned before the handler is attached.
            node = ScopeNode as UploadFolderNode;
            // Keeps the form in step when the node's model changes; the same handler is removed in
            // OnShutdown so the node does not hold on to a closed view.
            node.ModelChange += new EventHandler(HandleModelChange);
            UpdateUI();
        }

        /// <summary>
        /// Overrides <see cref="Microsoft.ManagementConsole.FormView.OnShutdown"/>
        /// </summary>
        protected override void OnShutdown(Microsoft.ManagementConsole.SyncStatus status)
        {
            base.OnShutdown(status);
            node.ModelChange -= new EventHandler(HandleModelChange);
        }

        /// <summary>
        /// Called when a model change occurs on this view context.
        /// </summary>
        private void HandleModelChange(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Updates the form with the model data.
        /// </summary>
        private void UpdateUI()
        {
            control.enabledCheckBox.Checked = IsEnabled;
            control.overwriteCheckBox.Checked = DoOverwrite;
            control.sourceTextBox.Text = SourceFolder;
            control.targetTextBox.Text = TargetFolder;
            control.archiveCheckBox.Checked = DoArchive;
            // With archiving off, the archive box is cleared and disabled so that ValidateArchive
            // and TestFolders have no stale path to work with.
            if (DoArchive)
            {
                control.archiveButton.Enabled = true;
                control.archiveTextBox.Enabled = true;
                control.archiveTextBox.Text = ArchiveFolder;
            }
            else
            {
                control.archiveButton.Enabled = false;
                control.archiveTextBox.Enabled = false;
                control.archiveTextBox.Text = string.Empty;
            }
            // Validation runs last so that it checks the values just written into the controls.
            Validate();
        }

        /// <summary>
        /// Shows a folder browser dialog for selecting the source folder, which is where the files are placed that
        /// are going to be uploaded to LN.
        /// </summary>
        internal void BrowseSourceFolder()
        {
            FolderBrowserDialog browseDialog = control.folderBrowserDialog;
            // Configure browse dialog
            browseDialog.Description = Resources.BrowseDialog_SourceFolder;

            // Preselect current folder
            string currSourceFolder = control.sourceTextBox.Text;
            if (!string.IsNullOrEmpty(currSourceFolder))
            {
                // The source box is only preselected when it holds something; otherwise the dialog
                // keeps whatever it last showed.
                browseDialog.SelectedPath = currSourceFolder;
            }
            if (browseDialog.ShowDialog() == DialogResult.OK)
            {
                control.sourceTextBox.Text = browseDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Shows a folder browser dialog for selecting the archive folder.
        /// </summary>
        internal void BrowseArchiveFolder()
        {
            FolderBrowserDialog browseDialog = control.folderBrowserDialog;
            // Configure browse dialog
            browseDialog.Description = Resources.BrowseDialog_ArchiveFolder;

            // Preselect current folder
            string currArchiveFolder = control.archiveTextBox.Text;
            // Preference order is the archive folder first, then the source folder, then the
            // dialog's previous path.
            if (!string.IsNullOrEmpty(currArchiveFolder))
            {
                browseDialog.SelectedPath = currArchiveFolder;
            }
            else
            {
                // If it is not set, then start in the source folder.
                string currSourceFolder = control.sourceTextBox.Text;
                if (!string.IsNullOrEmpty(currSourceFolder))
                {
                    browseDialog.SelectedPath = currSourceFolder;
                }
            }
            if (browseDialog.ShowDialog() == DialogResult.OK)
            {
                control.archiveTextBox.Text = browseDialog.SelectedPath;
            }
        }

        internal void BrowseTargetFolder()
        {
        }

        /// <summary>
        /// Validates the user settings of the current model and shows test results in a dialog.
        /// </summary>
        internal void TestFolders()
        {
            // The folder test is refused while the service is stopped, because the checks depend
            // on it running.
            if (!IsServiceRunning())
            {
                MessageBox.Show(Resources.ServiceNotRunning_text, Resources.ServiceNotRunning_title,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The button stays disabled while the modal dialog is open; if the helper throws, it
            // is not turned back on.
            control.testButton.Enabled = false;
            // This assumes an upload folder node always sits directly under a ConnectionNode.
            ConnectionNode connection = node.Parent as ConnectionNode;
            LNConnectionData lnConn = connection.GetLnConnectionData();

            bool archive = control.archiveCheckBox.Checked;
            // The archive path is passed only when the checkbox is ticked, but the last argument
            // comes from the model's DoArchive, so the two can differ until the change is applied.
            TestFoldersHelper testHelper = TestFoldersHelper.getHelperForUpload(
                SourceFolder, TargetFolder, (archive ? ArchiveFolder : string.Empty), lnConn, DoArchive);

            testHelper.ShowTestFoldersDialog();
            control.testButton.Enabled = true;
        }

        /// <summary>
        /// Validates the Source, Target and possible Archive folder.
        /// </summary>
        internal override void Validate()
        {
            control.ValidateChildren();
        }

        /// <summary>
        /// Validates the Source Folder. If a null string is returned, then the folder is valid.
        /// </summary>
        /// <returns>A string containing validation error information.</returns>
        internal override string ValidateSource()
        {
            return ValidateLocalFolder(control.sourceTextBox.Text);
        }

        /// <summary>
        /// Validates the Target Folder. If a null string is returned, then the folder is valid.
        /// </summary>
        /// <returns>A string containing validation error information.</returns>
        internal override string ValidateTarget()
        {
            return ValidateRemoteFolder(control.targetTextBox.Text);
        }

        /// <summary>
        /// Validates the Archive Folder. If a null string is returned, then the folder is valid.
        /// </summary>
        /// <returns>A string containing validation error information.</returns>
        internal override string ValidateArchive()
        {
            if (control.archiveCheckBox.Checked)
            {
                // Trailing backslashes are trimmed so that "C:\In\" and "C:\In" count as the same
                // folder; the match ignores case, as Windows paths do.
                string archive = control.archiveTextBox.Text.TrimEnd('\\');
                string source = control.sourceTextBox.Text.TrimEnd('\\');
                // Archiving into the source folder itself is rejected.
                if (archive.Equals(source, StringComparison.OrdinalIgnoreCase))
                {
                    return Resources.TestFolderStatus_wrongArchive;
                }
                else
                {
                    return ValidateLocalFolder(control.archiveTextBox.Text);
                }
            }
            // An empty string means the archive setting is valid when archiving is off.
            return string.Empty;
        }
    }
}
