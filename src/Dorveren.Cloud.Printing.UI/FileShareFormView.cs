/*
 * Backs the file share settings form. Reload copies the node's stored settings into the control,
 * and the Set methods write the user's edits back to the node. A command timeout travels as one
 * signed minute count whose sign carries the enabled flag, in both directions. Retrying failures
 * and running a single command each read their settings from the control on the UI thread and hand
 * them to a BackgroundWorker on the control; a background method does the QueryClient work and a
 * matching Show method displays the result. While the view is shown, a file system watcher on the
 * share keeps the failure count label and the retry button current.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ComponentModel.Design;
using Microsoft.ManagementConsole;
using System.Windows.Forms;
using Dorveren.Cloud.Printing.UI.Properties;
using System.ComponentModel;
using System.ServiceProcess;
using ServiceCore;

namespace Dorveren.Cloud.Printing.UI
{
    internal class FileShareFormView : PrintDestinationFormView<FileShare>
    {
        /// <summary>
        /// Set on the UI thread when a retry starts and cleared at the end of the background pass.
        /// In between, UpdateFailuresControls keeps the retry button disabled even if watcher
        /// events refresh the label.
        /// </summary>
        private bool retryInProgress;

        #region Form implementation
        /// <summary>
        /// Runs after the base reload and fills the control from the node. It then repoints the
        /// watcher at the share path, which may have changed, and recounts the failures.
        /// </summary>
        internal override void Reload()
        {
            base.Reload();
            var node = (FileShareNode)PrintDestinationNode;
            var control = (FileShareFormControl)PrintDestinationControl;

            control.overwriteExistingCheckBox.Checked = node.OverwriteExisting;

            // The node stores command and arguments as one string; CommandLine splits it back into
            // the two text boxes, the reverse of what SetCommand joins.
            var cmdLine = new CommandLine(node.Command);
            control.commandTextBox.Text = cmdLine.Command;
            control.argumentsTextBox.Text = cmdLine.Arguments;
            control.deleteAfterCommandCheckbox.Checked = node.DeleteFileAfterCommand;

            // The timeout is stored signed: a positive value is an active timeout, a negative one
            // is a disabled timeout that keeps its minutes.
            var timeout = node.CommandTimeout;
            // Zero or anything outside -999..999 falls back to a disabled 10 minutes, e.g. 5000 or
            // a missing value shows 10 with the checkbox cleared.
            if (timeout == 0 || timeout > 999 || timeout < -999)
            {
                timeout = -10;
            }
            // Example: a stored -15 shows 15 with the up-down disabled and the box cleared, while
            // a stored 15 shows 15 enabled and checked.
            control.timeoutUpDown.Value = Math.Abs(timeout);
            control.timeoutUpDown.Enabled = (timeout > 0);
            control.timeoutCheckBox.Checked = (timeout > 0);

            ConfigureWatcher();
            UpdateFailuresControls();
        }

        /// <summary>
        /// OnShow attaches the watcher handlers and OnHide detaches them, so file events update the
        /// label only while the view is shown.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            ConfigureWatcher();
            AddWatcherHandlers();
            UpdateFailuresControls();
        }

        protected override void OnHide()
        {
            base.OnHide();
            RemoveWatcherHandlers();
        }
        #endregion

        #region Methods offered to control
        internal void SetOverwriteExisting(bool enabled)
        {
            var node = (FileShareNode)PrintDestinationNode;
            node.OverwriteExisting = enabled;
        }

        /// <summary>
        /// Joins command and arguments through CommandLine into the single string the node stores,
        /// so Reload can split it again.
        /// </summary>
        internal void SetCommand(string command, string arguments)
        {
            var cmdLine = new CommandLine(command, arguments);
            var node = (FileShareNode)PrintDestinationNode;
            node.Command = cmdLine.ToString();
        }

        internal void SetDeleteFileAfterCommand(bool enabled)
        {
            var node = (FileShareNode)PrintDestinationNode;
            node.DeleteFileAfterCommand = enabled;
        }

        /// <summary>
        /// Encodes the enabled flag in the sign. Enabled 30 stores 30 and disabled 30 stores -30,
        /// which Reload turns back into the value and checkbox. A timeout of 0 stores 0 either way,
        /// and Reload shows that as a disabled 10.
        /// </summary>
        internal void SetCommandTimeout(bool enabled, int timeout)
        {
            var setTimeout = timeout;
            if (!enabled)
            {
                setTimeout = -setTimeout;
            }
            var node = (FileShareNode)PrintDestinationNode;
            node.CommandTimeout = setTimeout;
        }

        /// <summary>
        /// Asks a QueryClient whether the share's UNC path is reachable and shows a message for
        /// either answer. An exception from creating the client or from the call shows the
        /// cannot-connect message instead.
        /// </summary>
        internal void TestFileShare()
        {
            try
            {
                var client = new QueryClient();
                var available = client.fileShareOK(this.PrintDestinationNode.PrintDestination.UNCPath);
                if (available)
                {
                    MessageBox.Show(Resources.TestFileShare_available, Resources.TestFileShare_title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(Resources.TestFileShare_unavailable, Resources.TestFileShare_title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                client.Close();
            }
            catch
            {
                MessageBox.Show(Resources.Error_CannotConnectToService, Resources.TestFileShare_title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Checks the service, disables retry and enables cancel, then packs the current control
        /// values, saved or not, into an object array for the retry worker. The array order (path,
        /// command, arguments, signed timeout, delete flag) matches the parameters of
        /// RetryFailuresInBackground.
        /// </summary>
        internal void RetryFailures()
        {
            if (!IsServiceRunning())
            {
                MessageBox.Show(Resources.ServiceNotRunning_text, Resources.ServiceNotRunning_title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            retryInProgress = true;
            var control = (FileShareFormControl)PrintDestinationControl;
            control.retryButton.Enabled = false;

            var share = ((FileShareNode)PrintDestinationNode).PrintDestination;
            var command = control.commandTextBox.Text;
            var arguments = control.argumentsTextBox.Text;
            var timeout = (int)control.timeoutUpDown.Value;
            // Uses the same sign encoding as SetCommandTimeout: an unchecked box sends a negative
            // minute count.
            if (!control.timeoutCheckBox.Checked)
            {
                timeout = -timeout;
            }
            control.cancelButton.Enabled = true;
            control.retryFailuresWorker.RunWorkerAsync(new object[] { share.UNCPath, command, arguments, timeout, control.deleteAfterCommandCheckbox.Checked });
        }

        /// <summary>
        /// Runs on the worker rather than the UI thread, so it reports through the worker instead
        /// of touching controls. Each file in the share's failures folder is run through the
        /// command. On success the failure file is deleted and, if asked, the file of the same name
        /// in the share root too. It returns {count, succeeded, failed}, and cancellation stops the
        /// loop with partial totals.
        /// </summary>
        internal int[] RetryFailuresInBackground(BackgroundWorker worker, string shareUNC, string command, string arguments, int timeout, bool deleteAfterCommand)
        {
            var count = 0;
            var failed = 0;
            var succeeded = 0;

            var failuresPath = Path.Combine(shareUNC, "failures");
            var failures = new DirectoryInfo(failuresPath);
            var client = new QueryClient();
            try
            {
                // GetFiles takes a snapshot, so files arriving during the pass wait for the next
                // retry. A missing failures folder throws into the catch and the totals stay at
                // zero.
                foreach (var failure in failures.GetFiles())
                {
                    if (worker.CancellationPending) break;
                    // The percentage is fixed at 50; only the file name passed as user state
                    // carries information.
                    worker.ReportProgress(50, failure.Name);
                    count++;

                    var status = client.ExecuteCommand(command, arguments, failure.FullName, timeout);
                    if (status.IsOK)
                    {
                        succeeded++;
                        client.DeleteFile(failure.FullName);
                        if (deleteAfterCommand)
                        {
                            // The source file shares the failure file's name but sits in the share
                            // root. For example, failures\a.pdf maps to a.pdf.
                            var pdfPath = Path.Combine(shareUNC, failure.Name);
                            client.DeleteFile(pdfPath);
                        }
                    }
                    else
                    {
                        failed++;
                    }
                }
                client.Close();
            }
            catch (Exception e)
            {
                // An exception ends the pass, but the counts so far are still returned, and the
                // channel is aborted rather than closed.
                Trace.TraceError("Exception occurred during Retry action: {0}", e.Message);
                client.AbortChannel();
            }
            // Cleared after the pass ends, normally or through the catch, so the next
            // UpdateFailuresControls can enable retry again.
            retryInProgress = false;
            return new int[] {count, succeeded, failed};
        }

        internal void ShowRetryFailuresProgress(string filename)
        {
            var control = (FileShareFormControl)PrintDestinationControl;
            control.busyRetryLabel.Text = string.Format("Processing {0}", filename);
        }

        /// <summary>
        /// Clears the busy label and shows the totals, with an error icon when any file failed. It
        /// then recounts the failures folder, which re-enables retry if failures remain.
        /// </summary>
        internal void ShowRetryFailuresResult(int total, int succeeded, int failed)
        {
            var control = (FileShareFormControl)PrintDestinationControl;
            control.busyRetryLabel.Text = string.Empty;
            control.cancelButton.Enabled = false;

            var message = string.Format(Resources.RetryResult_text, total, succeeded, failed);
            var icon = (failed > 0) ? MessageBoxIcon.Error : MessageBoxIcon.Information;
            MessageBox.Show(message, Resources.CommandExecution_title, MessageBoxButtons.OK, icon);
            UpdateFailuresControls();
        }

        /// <summary>
        /// Lets the user pick one file and, after confirmation, runs the current command on it
        /// through the execute worker. Every path that disables the execute button and does not
        /// start the worker enables the button again.
        /// </summary>
        internal void ExecuteCommand()
        {
            if (!IsServiceRunning())
            {
                MessageBox.Show(Resources.ServiceNotRunning_text, Resources.ServiceNotRunning_title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            var control = (FileShareFormControl)PrintDestinationControl;
            control.executeButton.Enabled = false;

            var dlg = control.openFileDialog;
            dlg.Title = Resources.OpenPDFDialog_title;
            dlg.Filter = Resources.OpenPDFDialog_Filter;
            dlg.FilterIndex = 1;
 
            // The name text box is used as the dialog's starting folder, but only when it names an
            // existing directory.
            var filesFolder = control.nameTextBox.Text;
            var filesFolderInfo = new DirectoryInfo(filesFolder);
            if (filesFolderInfo.Exists)
            {
                dlg.InitialDirectory = filesFolder;
            }
            // A file name left from an earlier pick is cleared when it does not start with the
            // initial directory. For example, C:\old\a.pdf with an initial directory of
            // \\srv\share is cleared, so the dialog opens at the share.
            if (!string.IsNullOrEmpty(dlg.FileName) && !dlg.FileName.StartsWith(dlg.InitialDirectory))
            {
                dlg.FileName = string.Empty;
            }
            var dlgResult = dlg.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                string filename = dlg.FileName;
                string command = control.commandTextBox.Text;
                string arguments = control.argumentsTextBox.Text;
                // The timeout uses the same sign encoding as the retry path: an unchecked box
                // makes it negative.
                int timeout = (int)control.timeoutUpDown.Value;
                if (!control.timeoutCheckBox.Checked)
                {
                    timeout = -timeout;
                }
                var confirmText = string.Format(Resources.ConfirmExecution_text, command, arguments, filename);
                var confirmResult = MessageBox.Show(confirmText, Resources.ConfirmExecution_title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (confirmResult == DialogResult.OK)
                {
                    control.busyExecuteLabel.Text = Resources.BusyText_running;
                    // The array order (file, command, arguments, signed timeout) matches the
                    // parameters of ExecuteCommandInBackground.
                    control.executeCommandWorker.RunWorkerAsync(new object[] { filename, command, arguments, timeout });
                }
                else
                {
                    control.executeButton.Enabled = true;
                }
            }
            else
            {
                control.executeButton.Enabled = true;
            }
        }

        /// <summary>
        /// Returns null when the QueryClient call throws, and ShowExecuteResult reports null as a
        /// connection error.
        /// </summary>
        internal CommandStatus ExecuteCommandInBackground(BackgroundWorker worker, string filename, string command, string arguments, int timeout)
        {
            CommandStatus status = null;
            var client = new QueryClient();
            try
            {
                status = client.ExecuteCommand(command, arguments, filename, timeout);
                client.Close();
            }
            catch
            {
            }
            return status;
        }

        /// <summary>
        /// Picks the message in this order: null means a connection error, and IsOK shows the exit
        /// code and console output. Otherwise a normal finish shows the exit code, a timeout gets
        /// its own text, and anything else shows the error message. Only success uses the
        /// information icon.
        /// </summary>
        internal void ShowExecuteResult(CommandStatus status)
        {
            var control = (FileShareFormControl)PrintDestinationControl;
            control.busyExecuteLabel.Text = string.Empty;
            control.executeButton.Enabled = true;

            string message = null;
            var icon = MessageBoxIcon.Error;
            if (status == null)
            {
                message = Resources.Error_CannotConnectToService;
            }
            else if (status.IsOK)
            {
                message = string.Format(Resources.CommandResult_success, string.Format(Resources.CommandResult_exitcode, status.ExitCode), status.ConsoleOutput);
                if (control.deleteAfterCommandCheckbox.Checked)
                {
                    // This single-file path deletes nothing, so when the delete checkbox is set
                    // the message says the delete was skipped.
                    message += "\n" + Resources.CommandResult_skipDelete;
                }
                icon = MessageBoxIcon.Information;
            }
            else if (status.FinishedNormally)
            {
                message = string.Format(Resources.CommandResult_exitcode, status.ExitCode);
            }
            else if (status.TimeoutOccurred)
            {
                message = Resources.CommandResult_timeout;
            }
            else
            {
                message = string.Format(Resources.CommandResult_error, status.ErrorMessage);
            }
            MessageBox.Show(message, Resources.CommandExecution_title, MessageBoxButtons.OK, icon);
        } 
        #endregion

        /// <summary>
        /// Called from both Reload and OnShow, so the watcher follows the share path the node
        /// currently holds.
        /// </summary>
        private void ConfigureWatcher()
        {
            var share = ((FileShareNode)PrintDestinationNode).PrintDestination;
            var watcher = ((FileShareFormControl)PrintDestinationControl).fileSystemWatcher;
            if (watcher != null)
            {
                try
                {
                    watcher.Path = share.UNCPath;
                    // If the share path is unreachable, setting Path throws and the watcher is
                    // switched off instead of failing the view. No LastAccess: counting the failures
                    // reads the folder, which would raise the next event without end.
                    watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName;
                    watcher.EnableRaisingEvents = true;
                }
                catch
                {
                    watcher.EnableRaisingEvents = false;
                }
            }
        }

        /// <summary>
        /// Counts the files in the share's failures folder and sets the label and the retry button
        /// to match. For example, a share without a failures folder gives 0 and the zero label, and
        /// 3 files give the multi label with 3 and enable retry unless a retry is running.
        /// </summary>
        private void UpdateFailuresControls()
        {
            var share = ((FileShareNode)PrintDestinationNode).PrintDestination;
            var failuresPath = Path.Combine(share.UNCPath, "failures");
            var failures = new DirectoryInfo(failuresPath);
            // Exists is checked first because GetFiles on a missing folder would throw.
            var failuresCount = (failures.Exists) ? failures.GetFiles().Length : 0;

            var shareFolder = new DirectoryInfo(share.UNCPath);
            if (!shareFolder.Exists)
            {
                // An unreachable share root overrides the count with -1, which selects the
                // inaccessible label and keeps retry disabled.
                failuresCount = -1;
            }

            var failuresLabel = ((FileShareFormControl)PrintDestinationControl).failuresLabel;
            var retryButton = ((FileShareFormControl)PrintDestinationControl).retryButton;

            retryButton.Enabled = (failuresCount > 0 && !retryInProgress);

            if (failuresCount == -1)
            {
                failuresLabel.Text = Resources.FailuresLabel_unaccessible;
            }
            else if (failuresCount == 0)
            {
                failuresLabel.Text = Resources.FailuresLabel_zero;
            }
            else if (failuresCount == 1)
            {
                failuresLabel.Text = Resources.FailuresLabel_one;
            }
            else
            {
                failuresLabel.Text = string.Format(Resources.FailuresLabel_multi, failuresCount);
            }
        }
        
        private void AddWatcherHandlers()
        {
            var watcher = ((FileShareFormControl)PrintDestinationControl).fileSystemWatcher;
            if (watcher != null)
            {
                watcher.Changed += watcher_Changed;
                watcher.Created += watcher_Changed;
                watcher.Deleted += watcher_Changed;
            }
        }

        private void RemoveWatcherHandlers()
        {
            var watcher = ((FileShareFormControl)PrintDestinationControl).fileSystemWatcher;
            if (watcher != null)
            {
                watcher.Changed -= watcher_Changed;
                watcher.Created -= watcher_Changed;
                watcher.Deleted -= watcher_Changed;
            }
        }

        /// <summary>
        /// Created, Changed and Deleted events all route here, and each triggers a full recount
        /// rather than using the event's path.
        /// </summary>
        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            UpdateFailuresControls();
        }
    }
}
