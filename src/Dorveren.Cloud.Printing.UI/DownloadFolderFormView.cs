/*
 * Keeps a DownloadFolderNode and its DownloadFolderFormControl in step. Model changes on the node
 * are pushed into the control's fields by UpdateUI. Edits and button clicks come back from the
 * control through the inherited property setters and the internal methods. Each folder setter and
 * the final step of UpdateUI call Validate, which runs the control's ValidateChildren. That call
 * uses the ValidateSource, ValidateTarget and ValidateArchive checks to flag fields.
 */
namespace Dorveren.Cloud.Printing.UI
{
using System;
using System.Windows.Forms;

using Dorveren.Cloud.Printing.UI.Properties;

using Microsoft.ManagementConsole;

/// <summary>
/// The form view for a Download Folder.
/// </summary>
public class DownloadFolderFormView : TransferFolderFormView
{
    private DownloadFolderFormControl control;

    #region ManagementConsole

    /// <inheritdoc />
    protected override void OnInitialize(AsyncStatus status)
    {
        base.OnInitialize(status);

        this.control = this.Control as DownloadFolderFormControl;
        this.node = this.ScopeNode as DownloadFolderNode;
        // Subscribed after control and node are set, and removed in OnShutdown so the node stops
        // calling UpdateUI on a view that has been shut down.
        this.node.ModelChange += HandleModelChange;

         this.UpdateUI();
    }
    
    /// <inheritdoc />
    protected override void OnShutdown(SyncStatus status)
    {
        base.OnShutdown(status);

        this.node.ModelChange -= HandleModelChange;
    }
    #endregion
    
    #region Private Parts

    private void HandleModelChange(object sender, EventArgs e)
    {
        this.UpdateUI();
    }

    private void UpdateUI()
    {
        this.control.enabledCheckBox.Checked = this.IsEnabled;
        this.control.overwriteCheckBox.Checked = this.DoOverwrite;
        this.control.sourceTextBox.Text = this.SourceFolder;
        this.control.targetTextBox.Text = this.TargetFolder;

        // Setting Checked does not raise CheckedChanged when the value is unchanged, so the
        // archive controls are set here directly instead of relying on the control's handler.
        this.control.archiveCheckBox.Checked = this.DoArchive;
        if (this.DoArchive)
        {
            this.control.archiveButton.Enabled = true;
            this.control.archiveTextBox.Enabled = true;
            this.control.archiveTextBox.Text = this.ArchiveFolder;
        }
        else
        {
            this.control.archiveButton.Enabled = false;
            this.control.archiveTextBox.Enabled = false;
            this.control.archiveTextBox.Text = string.Empty;
        }

        // Text assignments above already trigger validation through the setters; this call also
        // covers the case where no text changed.
        this.Validate();
    }
    #endregion

#region Functions that are called from the Control

    internal void BrowseSourceFolder()
    {
    }

    internal void BrowseArchiveFolder()
    {
    }

    internal void BrowseTargetFolder()
    {
        var dialog = this.control.folderBrowserDialog;
        dialog.Description = Resources.BrowseDialog_TargetFolder;
        var folder = this.control.targetTextBox.Text;
        // An empty box leaves the dialog's previous selection in place.
        if (!string.IsNullOrEmpty(folder))
        {
            dialog.SelectedPath = folder;
        }

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            // Writing the text box raises TextChanged, which stores TargetFolder and validates it.
            this.control.targetTextBox.Text = dialog.SelectedPath;
        }
    }

    internal void TestFolders()
    {
        if (!this.IsServiceRunning())
        {
            MessageBox.Show(
                Resources.ServiceNotRunning_text,
                Resources.ServiceNotRunning_title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            return;
        }

        // Disabled while the test dialog is open and re-enabled after ShowTestFoldersDialog
        // returns.
        this.control.testButton.Enabled = false;

        var connectionNode = this.node.Parent as ConnectionNode;
        var lnConnectionData = connectionNode.GetLnConnectionData();

        var doArchive = this.control.archiveCheckBox.Checked;
        var helper = TestFoldersHelper.getHelperForDownload(
            this.SourceFolder,
            this.TargetFolder,
            doArchive ? this.ArchiveFolder : string.Empty,
            lnConnectionData,
            this.DoArchive);
        helper.ShowTestFoldersDialog();

        this.control.testButton.Enabled = true;
    }
#endregion

#region Validation

    internal override void Validate()
    {
        // Goes through the control's override, which raises the flag its validation handlers
        // require.
        this.control.ValidateChildren();
    }

    internal override string ValidateSource()
    {
        return this.ValidateRemoteFolder(this.control.sourceTextBox.Text);
    }

    internal override string ValidateTarget()
    {
        return this.ValidateLocalFolder(this.control.targetTextBox.Text);
    }

    internal override string ValidateArchive()
    {
        if (this.control.archiveCheckBox.Checked)
        {
            // Compared without regard to case, so "Inbox" as archive and "INBOX" as source are
            // rejected as the same folder.
            if (this.control.archiveTextBox.Text.Equals(
                    this.control.sourceTextBox.Text,
                    StringComparison.OrdinalIgnoreCase))
            {
                return Resources.TestFolderStatus_wrongArchive;
            }

            return this.ValidateRemoteFolder(this.control.archiveTextBox.Text);
        }

        // Empty means no error, so an unchecked archive never blocks validation.
        return string.Empty;
    }
    #endregion
}
}
