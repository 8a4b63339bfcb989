/*
 * Binds one shared-folder destination's settings form, hosted in a management console form view,
 * to its FileShareFormView. Each widget event reads the current widget values and passes them to a
 * matching setter or action on that view, so Initialize has to attach the view before any event
 * fires. Running a command and retrying failures each have their own BackgroundWorker. Its DoWork
 * unpacks a positional object array and calls the view's background method, and the progress and
 * completion handlers return to the UI thread and pass the results back to the view's Show
 * methods.
 */
namespace Dorveren.Cloud.Printing.UI {
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.ManagementConsole;

    /// <summary>
    /// Form for one shared-folder destination. Every edit is pushed straight to fileShareFormView;
    /// the control holds no settings beyond its widgets.
    /// </summary>
    public class FileShareFormControl : UserControl, IFormViewControl, IPrintDestinationControl<FileShare> {
        /// <summary>
        /// Null until Initialize runs; every handler dereferences it without a check.
        /// </summary>
        private FileShareFormView fileShareFormView;

        /// <summary>
        /// Owns the tooltip, which is built with this container, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Label nameLabel;
        /// <summary>
        /// Internal rather than private, so other types in this assembly can read and set these
        /// widgets directly.
        /// </summary>
        internal TextBox nameTextBox;
        private Button testButton;
        internal CheckBox enabledCheckBox;
        internal CheckBox overwriteExistingCheckBox;
        private Label commandLabel;
        internal CheckBox deleteAfterCommandCheckbox;
        internal TextBox commandTextBox;
        private GroupBox connectionBox;
        private GroupBox commandBox;
        private Label minutesLabel;
        private ToolTip fileShareFormToolTip;
        /// <summary>
        /// Limited to 1 to 999 and set to 10 in InitializeComponent; the handlers send it to the
        /// view as an int.
        /// </summary>
        internal NumericUpDown timeoutUpDown;
        internal CheckBox timeoutCheckBox;
        internal Button executeButton;
        internal OpenFileDialog openFileDialog;
        internal Button browseButton;
        internal TextBox argumentsTextBox;
        private Label argumentsLabel;
        private GroupBox failuresGroupBox;
        internal Button retryButton;
        internal Label failuresLabel;
        internal FileSystemWatcher fileSystemWatcher;
        internal Label busyExecuteLabel;
        internal Label busyRetryLabel;
        /// <summary>
        /// Neither reports progress nor supports cancellation, unlike retryFailuresWorker below.
        /// </summary>
        internal BackgroundWorker executeCommandWorker;
        internal BackgroundWorker retryFailuresWorker;
        internal Button cancelButton;

        public FileShareFormControl() {
            // Fills whatever area the hosting form view gives the control.
            this.Dock = DockStyle.Fill;
            InitializeComponent();
        }

        #region IFormViewControl Members

        /// <summary>
        /// Must run before any handler below fires, since they all use fileShareFormView. The view
        /// must be a FileShareFormView or the cast throws.
        /// </summary>
        public void Initialize(FormView view) {
            this.fileShareFormView = (FileShareFormView)view;
        }

        #endregion

        #region Event Handlers

        private void enabledCheckBox_CheckedChanged(object sender, EventArgs e) {
            // The view gets only the new state; the checkbox starts checked without calling it.
            this.fileShareFormView.SetPrintDestinationEnabled(this.enabledCheckBox.Checked);
        }

        private void overwriteExistingCheckBox_CheckChanged(object sender, EventArgs e) {
            this.fileShareFormView.SetOverwriteExisting(this.overwriteExistingCheckBox.Checked);
        }

        /// <summary>
        /// The setter only swaps the field: the new box is not added to Controls and is not wired
        /// to enabledCheckBox_CheckedChanged.
        /// </summary>
        public CheckBox EnabledCheckBox {
            get { return this.enabledCheckBox; }
            set { this.enabledCheckBox = value; }
        }

        public TextBox NameTextBox {
            get { return this.nameTextBox; }
            set { this.nameTextBox = value; }
        }

        #endregion

        private void deleteAfterCommandCheckbox_CheckedChanged(object sender, System.EventArgs e) {
            // Sends only the flag; the retry worker later receives it again as the fifth packed
            // argument.
            this.fileShareFormView.SetDeleteFileAfterCommand(this.deleteAfterCommandCheckbox.Checked);
        }

        /// <summary>
        /// Command and arguments always go to the view as a pair, so editing either one resends
        /// both.
        /// </summary>
        private void commandTextBox_TextChanged(object sender, System.EventArgs e) {
            this.fileShareFormView.SetCommand(this.commandTextBox.Text, this.argumentsTextBox.Text);
        }

        /// <summary>
        /// The test runs synchronously on the UI thread, so the button is disabled only for the
        /// length of that call.
        /// </summary>
        private void testButton_Click(object sender, EventArgs e) {
            this.testButton.Enabled = false;
            this.fileShareFormView.TestFileShare();
            this.testButton.Enabled = true;
        }

        /// <summary>
        /// The timeout value is sent even when unchecked. The up-down (1 to 999, default 10) can be
        /// edited only while the box is checked.
        /// </summary>
        private void timeoutCheckBox_CheckedChanged(object sender, EventArgs e) {
            // The view is updated before the up-down is enabled or disabled; for example,
            // unchecking with the value at 10 sends (false, 10).
            this.fileShareFormView.SetCommandTimeout(this.timeoutCheckBox.Checked, (int)this.timeoutUpDown.Value);
            this.timeoutUpDown.Enabled = this.timeoutCheckBox.Checked;
        }

        private void executeButton_Click(object sender, EventArgs e) {
            // Only delegates; the button stays enabled during the call.
            this.fileShareFormView.ExecuteCommand();
        }

        private void timeoutUpDown_ValueChanged(object sender, EventArgs e) {
            // Sends the checkbox state together with the new value, so the view always gets both;
            // the cast drops any fraction.
            this.fileShareFormView.SetCommandTimeout(this.timeoutCheckBox.Checked, (int)this.timeoutUpDown.Value);
        }

        private void browseButton_Click(object sender, EventArgs e) {
            // With an empty command the dialog keeps its previous InitialDirectory.
            if (!string.IsNullOrEmpty(this.commandTextBox.Text)) {
                // A quoted command is a path in quotes; a root folder has no folder above it.
                FileInfo cmdInfo = new FileInfo(this.commandTextBox.Text.Trim('"'));
                if (cmdInfo.Directory != null) {
                    this.openFileDialog.InitialDirectory = cmdInfo.Directory.FullName;
                }
            }

            this.openFileDialog.Title = Properties.Resources.OpenProgramDialog_title;
            this.openFileDialog.Filter = Properties.Resources.OpenProgramDialog_Filter;
            // FilterIndex is 1-based, so this picks the first filter pair from the resource
            // string.
            this.openFileDialog.FilterIndex = 1;
            // don't suggest the last selected file if it is not in the currently selected folder
            if (!string.IsNullOrEmpty(this.openFileDialog.FileName) && !this.openFileDialog.FileName.StartsWith(this.openFileDialog.InitialDirectory)) {
                this.openFileDialog.FileName = string.Empty;
            }
            // Setting commandTextBox.Text raises TextChanged, which forwards the new path to the
            // view.
            if (openFileDialog.ShowDialog() == DialogResult.OK) {
                string selectedCmd = openFileDialog.FileName;
                this.commandTextBox.Text = selectedCmd;
            }
        }

        private void argumentsTextBox_TextChanged(object sender, EventArgs e) {
            // Same pair as commandTextBox_TextChanged, so the view never holds a stale half of it.
            this.fileShareFormView.SetCommand(this.commandTextBox.Text, this.argumentsTextBox.Text);
        }

        private void retryButton_Click(object sender, EventArgs e) {
            // Only delegates; the view decides whether and how the retry worker starts.
            this.fileShareFormView.RetryFailures();
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls. The packed order (file, command,
        /// arguments, timeout) must match the RunWorkerAsync argument.
        /// </summary>
        private void executeCommandWorker_DoWork(object sender, DoWorkEventArgs e) {
            // A wrong element type throws inside DoWork; BackgroundWorker captures it and it
            // surfaces when the completed handler reads e.Result.
            object[] inputArguments = (object[])e.Argument;
            string filename = (string)inputArguments[0];
            string command = (string)inputArguments[1];
            string arguments = (string)inputArguments[2];
            int timeout = (int)inputArguments[3];

            // Passed on so the view's background method can report progress or poll for
            // cancellation through the same worker.
            BackgroundWorker worker = sender as BackgroundWorker;
            e.Result = this.fileShareFormView.ExecuteCommandInBackground(worker, filename, command, arguments, timeout);
        }

        private void executeCommandWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // If DoWork threw, reading e.Result rethrows that error wrapped in a
            // TargetInvocationException.
            CommandStatus status = (CommandStatus)e.Result;
            this.fileShareFormView.ShowExecuteResult(status);
        }

        /// <summary>
        /// Packed order: share path, command, arguments, timeout, delete-after-command flag.
        /// </summary>
        private void retryFailuresWorker_DoWork(object sender, DoWorkEventArgs e) {
            object[] inputArguments = (object[])e.Argument;
            // The first element is a share path here, whereas executeCommandWorker expects a file
            // name in that slot.
            string shareUNC = (string)inputArguments[0];
            string command = (string)inputArguments[1];
            string arguments = (string)inputArguments[2];
            int timeout = (int)inputArguments[3];
            bool deleteAfterCommand = (bool)inputArguments[4];

            BackgroundWorker worker = sender as BackgroundWorker;
            e.Result = this.fileShareFormView.RetryFailuresInBackground(worker, shareUNC, command, arguments, timeout, deleteAfterCommand);
        }

        private void retryFailuresWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            // Only the text is used; ProgressPercentage is ignored.
            string text = (string)e.UserState;
            this.fileShareFormView.ShowRetryFailuresProgress(text);
        }

        /// <summary>
        /// The result holds three counts in this order: processed, succeeded, failed.
        /// </summary>
        private void retryFailuresWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // DoWork here never sets e.Cancel, so a cancelled retry still arrives with the counts
            // the view returned.
            int[] results = (int[])e.Result;
            // For example, {5, 3, 2} shows 5 processed, 3 succeeded and 2 failed.
            int total = results[0];
            int succeeded = results[1];
            int failed = results[2];
            this.fileShareFormView.ShowRetryFailuresResult(total, succeeded, failed);
        }

        /// <summary>
        /// CancelAsync only requests a stop, which the background retry has to notice. It needs
        /// WorkerSupportsCancellation, which InitializeComponent sets. Disabling the button means
        /// the request is sent once.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e) {
            this.retryFailuresWorker.CancelAsync();
            this.cancelButton.Enabled = false;
        }

        protected override void Dispose(bool disposing) {
            // The container is disposed only on an explicit Dispose, not from a finalizer, and
            // only if InitializeComponent created it.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Each Checked default is set before its CheckedChanged handler is attached, so building
        /// the form sends nothing to the view. SynchronizingObject makes the file watcher raise its
        /// events on the UI thread.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileShareFormControl));
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.testButton = new Button();
            this.enabledCheckBox = new CheckBox();
            this.overwriteExistingCheckBox = new CheckBox();
            this.commandLabel = new Label();
            this.deleteAfterCommandCheckbox = new CheckBox();
            this.commandTextBox = new TextBox();
            this.connectionBox = new GroupBox();
            this.commandBox = new GroupBox();
            this.busyExecuteLabel = new Label();
            this.browseButton = new Button();
            this.argumentsTextBox = new TextBox();
            this.argumentsLabel = new Label();
            this.executeButton = new Button();
            this.minutesLabel = new Label();
            this.timeoutUpDown = new NumericUpDown();
            this.timeoutCheckBox = new CheckBox();
            this.fileShareFormToolTip = new ToolTip(this.components);
            this.retryButton = new Button();
            this.openFileDialog = new OpenFileDialog();
            this.failuresGroupBox = new GroupBox();
            this.cancelButton = new Button();
            this.busyRetryLabel = new Label();
            this.failuresLabel = new Label();
            this.fileSystemWatcher = new FileSystemWatcher();
            this.executeCommandWorker = new BackgroundWorker();
            this.retryFailuresWorker = new BackgroundWorker();
            this.connectionBox.SuspendLayout();
            this.commandBox.SuspendLayout();
            ((ISupportInitialize)(this.timeoutUpDown)).BeginInit();
            this.failuresGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.fileSystemWatcher)).BeginInit();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.ReadOnly = true;
            this.nameTextBox.TabStop = false;
            // 
            // testButton
            // 
            resources.ApplyResources(this.testButton, "testButton");
            this.testButton.Name = "testButton";
            this.fileShareFormToolTip.SetToolTip(this.testButton, resources.GetString("testButton.ToolTip"));
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += new EventHandler(this.testButton_Click);
            // 
            // enabledCheckBox
            // 
            resources.ApplyResources(this.enabledCheckBox, "enabledCheckBox");
            this.enabledCheckBox.Checked = true;
            this.enabledCheckBox.CheckState = CheckState.Checked;
            this.enabledCheckBox.Name = "enabledCheckBox";
            this.enabledCheckBox.UseVisualStyleBackColor = true;
            this.enabledCheckBox.CheckedChanged += new EventHandler(this.enabledCheckBox_CheckedChanged);
            // 
            // overwriteExistingCheckBox
            // 
            resources.ApplyResources(this.overwriteExistingCheckBox, "overwriteExistingCheckBox");
            this.overwriteExistingCheckBox.Name = "overwriteExistingCheckBox";
            this.overwriteExistingCheckBox.UseVisualStyleBackColor = true;
            this.overwriteExistingCheckBox.CheckedChanged += new EventHandler(this.overwriteExistingCheckBox_CheckChanged);
            // 
            // commandLabel
            // 
            resources.ApplyResources(this.commandLabel, "commandLabel");
            this.commandLabel.Name = "commandLabel";
            // 
            // deleteAfterCommandCheckbox
            // 
            resources.ApplyResources(this.deleteAfterCommandCheckbox, "deleteAfterCommandCheckbox");
            this.deleteAfterCommandCheckbox.Name = "deleteAfterCommandCheckbox";
            this.deleteAfterCommandCheckbox.UseVisualStyleBackColor = true;
            this.deleteAfterCommandCheckbox.CheckedChanged += new EventHandler(this.deleteAfterCommandCheckbox_CheckedChanged);
            // 
            // commandTextBox
            // 
            resources.ApplyResources(this.commandTextBox, "commandTextBox");
            this.commandTextBox.Name = "commandTextBox";
            this.fileShareFormToolTip.SetToolTip(this.commandTextBox, resources.GetString("commandTextBox.ToolTip"));
            this.commandTextBox.TextChanged += new EventHandler(this.commandTextBox_TextChanged);
            // 
            // connectionBox
            // 
            resources.ApplyResources(this.connectionBox, "connectionBox");
            this.connectionBox.Controls.Add(this.nameLabel);
            this.connectionBox.Controls.Add(this.nameTextBox);
            this.connectionBox.Controls.Add(this.overwriteExistingCheckBox);
            this.connectionBox.Controls.Add(this.testButton);
            this.connectionBox.Name = "connectionBox";
            this.connectionBox.TabStop = false;
            // 
            // commandBox
            // 
            resources.ApplyResources(this.commandBox, "commandBox");
            this.commandBox.Controls.Add(this.busyExecuteLabel);
            this.commandBox.Controls.Add(this.browseButton);
            this.commandBox.Controls.Add(this.argumentsTextBox);
            this.commandBox.Controls.Add(this.argumentsLabel);
            this.commandBox.Controls.Add(this.executeButton);
            this.commandBox.Controls.Add(this.minutesLabel);
            this.commandBox.Controls.Add(this.timeoutUpDown);
            this.commandBox.Controls.Add(this.timeoutCheckBox);
            this.commandBox.Controls.Add(this.commandLabel);
            this.commandBox.Controls.Add(this.commandTextBox);
            this.commandBox.Controls.Add(this.deleteAfterCommandCheckbox);
            this.commandBox.Name = "commandBox";
            this.commandBox.TabStop = false;
            // 
            // busyExecuteLabel
            // 
            resources.ApplyResources(this.busyExecuteLabel, "busyExecuteLabel");
            this.busyExecuteLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.busyExecuteLabel.Name = "busyExecuteLabel";
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // argumentsTextBox
            // 
            resources.ApplyResources(this.argumentsTextBox, "argumentsTextBox");
            this.argumentsTextBox.Name = "argumentsTextBox";
            this.fileShareFormToolTip.SetToolTip(this.argumentsTextBox, resources.GetString("argumentsTextBox.ToolTip"));
            this.argumentsTextBox.TextChanged += new EventHandler(this.argumentsTextBox_TextChanged);
            // 
            // argumentsLabel
            // 
            resources.ApplyResources(this.argumentsLabel, "argumentsLabel");
            this.argumentsLabel.Name = "argumentsLabel";
            // 
            // executeButton
            // 
            resources.ApplyResources(this.executeButton, "executeButton");
            this.executeButton.Name = "executeButton";
            this.fileShareFormToolTip.SetToolTip(this.executeButton, resources.GetString("executeButton.ToolTip"));
            this.executeButton.UseVisualStyleBackColor = true;
            this.executeButton.Click += new EventHandler(this.executeButton_Click);
            // 
            // minutesLabel
            // 
            resources.ApplyResources(this.minutesLabel, "minutesLabel");
            this.minutesLabel.Name = "minutesLabel";
            // 
            // timeoutUpDown
            // 
            resources.ApplyResources(this.timeoutUpDown, "timeoutUpDown");
            this.timeoutUpDown.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.timeoutUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.timeoutUpDown.Name = "timeoutUpDown";
            this.timeoutUpDown.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.timeoutUpDown.ValueChanged += new EventHandler(this.timeoutUpDown_ValueChanged);
            // 
            // timeoutCheckBox
            // 
            resources.ApplyResources(this.timeoutCheckBox, "timeoutCheckBox");
            this.timeoutCheckBox.Name = "timeoutCheckBox";
            this.timeoutCheckBox.UseVisualStyleBackColor = true;
            this.timeoutCheckBox.CheckedChanged += new EventHandler(this.timeoutCheckBox_CheckedChanged);
            // 
            // retryButton
            // 
            resources.ApplyResources(this.retryButton, "retryButton");
            this.retryButton.Name = "retryButton";
            this.fileShareFormToolTip.SetToolTip(this.retryButton, resources.GetString("retryButton.ToolTip"));
            this.retryButton.UseVisualStyleBackColor = true;
            this.retryButton.Click += new EventHandler(this.retryButton_Click);
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // failuresGroupBox
            // 
            resources.ApplyResources(this.failuresGroupBox, "failuresGroupBox");
            this.failuresGroupBox.Controls.Add(this.cancelButton);
            this.failuresGroupBox.Controls.Add(this.busyRetryLabel);
            this.failuresGroupBox.Controls.Add(this.retryButton);
            this.failuresGroupBox.Controls.Add(this.failuresLabel);
            this.failuresGroupBox.Name = "failuresGroupBox";
            this.failuresGroupBox.TabStop = false;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // busyRetryLabel
            // 
            resources.ApplyResources(this.busyRetryLabel, "busyRetryLabel");
            this.busyRetryLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.busyRetryLabel.Name = "busyRetryLabel";
            // 
            // failuresLabel
            // 
            resources.ApplyResources(this.failuresLabel, "failuresLabel");
            this.failuresLabel.Name = "failuresLabel";
            // 
            // fileSystemWatcher
            // 
            this.fileSystemWatcher.EnableRaisingEvents = true;
            this.fileSystemWatcher.IncludeSubdirectories = true;
            this.fileSystemWatcher.NotifyFilter = NotifyFilters.LastAccess;
            this.fileSystemWatcher.SynchronizingObject = this;
            // 
            // executeCommandWorker
            // 
            this.executeCommandWorker.DoWork += new DoWorkEventHandler(this.executeCommandWorker_DoWork);
            this.executeCommandWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.executeCommandWorker_RunWorkerCompleted);
            // 
            // retryFailuresWorker
            // 
            this.retryFailuresWorker.WorkerReportsProgress = true;
            this.retryFailuresWorker.WorkerSupportsCancellation = true;
            this.retryFailuresWorker.DoWork += new DoWorkEventHandler(this.retryFailuresWorker_DoWork);
            this.retryFailuresWorker.ProgressChanged += new ProgressChangedEventHandler(this.retryFailuresWorker_ProgressChanged);
            this.retryFailuresWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.retryFailuresWorker_RunWorkerCompleted);
            // 
            // FileShareFormControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.failuresGroupBox);
            this.Controls.Add(this.commandBox);
            this.Controls.Add(this.connectionBox);
            this.Controls.Add(this.enabledCheckBox);
            this.Name = "FileShareFormControl";
            this.connectionBox.ResumeLayout(false);
            this.connectionBox.PerformLayout();
            this.commandBox.ResumeLayout(false);
            this.commandBox.PerformLayout();
            ((ISupportInitialize)(this.timeoutUpDown)).EndInit();
            this.failuresGroupBox.ResumeLayout(false);
            this.failuresGroupBox.PerformLayout();
            ((ISupportInitialize)(this.fileSystemWatcher)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
