/*
 * Shows the outcome of testing the source, archive and target folders, one row each with a status
 * image and a message. The constructor builds the controls and then starts a BackgroundWorker that
 * runs the helper's ValidateFolders away from the UI thread. Partial CompoundResults arrive
 * through ProgressChanged and the final one through RunWorkerCompleted, and both feed
 * ShowFolderStatuses. The wait cursor set in InitializeComponent lasts until the worker completes,
 * while the close button keeps an arrow cursor.
 */
namespace Dorveren.Cloud.Printing.UI
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using Dorveren.Cloud.Printing.UI.Properties;

	/// <summary>
	/// A dialog used to confirm the connection to a LN library and the validity of folders.
	/// </summary>
	public class TestFoldersDialog : Form
	{
		/// <summary>
		/// Read only by DoWork, on the worker thread.
		/// </summary>
		private TestFoldersHelper testFoldersHelper;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Label sourceLabel;
		private Label targetLabel;
		private Label archiveLabel;
		private PictureBox sourcePictureBox;
		private PictureBox targetPictureBox;
		private PictureBox archivePictureBox;
		private TextBox sourceTextBox;
		private TextBox targetTextBox;
		private TextBox archiveTextBox;
		internal Button closeButton;
		private BackgroundWorker backgroundWorker;
		private Label errorLabel;
		private TextBox errorTextBox;

		/// <summary>
		/// Constructs a new TestFoldersDialog.
		/// This constructor is expected to be called by the <see cref="TestFoldersHelper"/>.
		/// </summary>
		/// <param name="testFoldersHelper">
		/// The instance of the TestFoldersHelper that made the request.
		/// </param>
		public TestFoldersDialog(TestFoldersHelper testFoldersHelper)
		{
			// The worker starts during construction. The wait cursor from InitializeComponent
			// stays until RunWorkerCompleted.
			InitializeComponent();
			this.testFoldersHelper = testFoldersHelper;

			// Starting the worker only after the helper is stored means DoWork never reads an
			// unset field.
			this.backgroundWorker.RunWorkerAsync();
		}

		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			var worker = sender as BackgroundWorker;
			// The worker is passed on so that ValidateFolders can report partial CompoundResults
			// through ReportProgress.
			e.Result = this.testFoldersHelper.ValidateFolders(worker);
		}

		private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// UserState must be a CompoundResult; any other type yields null here.
			var results = e.UserState as CompoundResult;
			this.ShowFolderStatuses(results);
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A failed validation has no result; the statuses reported so far stay.
			if (e.Error == null)
			{
				var results = e.Result as CompoundResult;
				this.ShowFolderStatuses(results);
			}
			else
			{
				// Only the message is traced; the dialog shows nothing about the failure beyond
				// the statuses it already has.
				System.Diagnostics.Trace.TraceError("Unexpected exception during 'Test Folders': {0}", e.Error.Message);
			}

			// This runs in both branches, so a failed test still ends the wait cursor.
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Called for every partial result and for the final one. Each call overwrites all three
		/// messages, but an image changes only once its analysis is complete.
		/// </summary>
		private void ShowFolderStatuses(CompoundResult results)
		{
			this.sourceTextBox.Text = results.SourceResult.Message;
			SetStatusImage(this.sourcePictureBox, results.SourceResult);

			this.targetTextBox.Text = results.TargetResult.Message;
			SetStatusImage(this.targetPictureBox, results.TargetResult);

			this.archiveTextBox.Text = results.ArchiveResult.Message;
			SetStatusImage(this.archivePictureBox, results.ArchiveResult);

			// Once shown, the error row is never hidden again in this dialog.
			if (results.LibraryUnavailable)
			{
				this.errorLabel.Visible = true;
				this.errorTextBox.Visible = true;
			}
		}

		/// <summary>
		/// Results whose analysis is not complete leave the current image unchanged. Unknown takes
		/// precedence over OK.
		/// </summary>
		private void SetStatusImage(PictureBox pictureBox, AnalysisResult result)
		{
			if (result.AnalysisComplete)
			{
				if (result.IsUnknown)
				{
					pictureBox.Image = Resources.QuestionImage;
				}
				else if (result.IsOK)
				{
					pictureBox.Image = Resources.OkImage;
				}
				else
				{
					pictureBox.Image = Resources.ErrorImage;
				}
			}
		}

		#region Windows Form Designer generated code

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
		/// closeButton carries DialogResult.OK, so when the dialog is shown modally a click closes
		/// it even while the worker is still running.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(TestFoldersDialog));
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.sourceLabel = new Label();
			this.sourcePictureBox = new PictureBox();
			this.sourceTextBox = new TextBox();
			this.archiveLabel = new Label();
			this.archivePictureBox = new PictureBox();
			this.archiveTextBox = new TextBox();
			this.targetLabel = new Label();
			this.targetPictureBox = new PictureBox();
			this.targetTextBox = new TextBox();
			this.errorTextBox = new TextBox();
			this.errorLabel = new Label();
			this.closeButton = new Button();
			this.backgroundWorker = new BackgroundWorker();
			this.tableLayoutPanel1.SuspendLayout();
			((ISupportInitialize)this.sourcePictureBox).BeginInit();
			((ISupportInitialize)this.archivePictureBox).BeginInit();
			((ISupportInitialize)this.targetPictureBox).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.sourceLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.sourcePictureBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.sourceTextBox, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.archiveLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.archivePictureBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.archiveTextBox, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.targetLabel, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.targetPictureBox, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.targetTextBox, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.errorTextBox, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.errorLabel, 0, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// sourceLabel
			// 
			resources.ApplyResources(this.sourceLabel, "sourceLabel");
			this.sourceLabel.Name = "sourceLabel";
			// 
			// sourcePictureBox
			// 
			resources.ApplyResources(this.sourcePictureBox, "sourcePictureBox");
			this.sourcePictureBox.Name = "sourcePictureBox";
			this.sourcePictureBox.TabStop = false;
			// 
			// sourceTextBox
			// 
			resources.ApplyResources(this.sourceTextBox, "sourceTextBox");
			this.sourceTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.sourceTextBox.BorderStyle = BorderStyle.None;
			this.sourceTextBox.Name = "sourceTextBox";
			this.sourceTextBox.ReadOnly = true;
			this.sourceTextBox.TabStop = false;
			// 
			// archiveLabel
			// 
			resources.ApplyResources(this.archiveLabel, "archiveLabel");
			this.archiveLabel.Name = "archiveLabel";
			// 
			// archivePictureBox
			// 
			resources.ApplyResources(this.archivePictureBox, "archivePictureBox");
			this.archivePictureBox.Name = "archivePictureBox";
			this.archivePictureBox.TabStop = false;
			// 
			// archiveTextBox
			// 
			resources.ApplyResources(this.archiveTextBox, "archiveTextBox");
			this.archiveTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.archiveTextBox.BorderStyle = BorderStyle.None;
			this.archiveTextBox.Name = "archiveTextBox";
			this.archiveTextBox.ReadOnly = true;
			this.archiveTextBox.TabStop = false;
			// 
			// targetLabel
			// 
			resources.ApplyResources(this.targetLabel, "targetLabel");
			this.targetLabel.Name = "targetLabel";
			// 
			// targetPictureBox
			// 
			resources.ApplyResources(this.targetPictureBox, "targetPictureBox");
			this.targetPictureBox.Name = "targetPictureBox";
			this.targetPictureBox.TabStop = false;
			// 
			// targetTextBox
			// 
			resources.ApplyResources(this.targetTextBox, "targetTextBox");
			this.targetTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.targetTextBox.BorderStyle = BorderStyle.None;
			this.targetTextBox.Name = "targetTextBox";
			this.targetTextBox.ReadOnly = true;
			this.targetTextBox.TabStop = false;
			// 
			// errorTextBox
			// 
			resources.ApplyResources(this.errorTextBox, "errorTextBox");
			this.errorTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.errorTextBox.BorderStyle = BorderStyle.None;
			this.errorTextBox.Name = "errorTextBox";
			this.errorTextBox.ReadOnly = true;
			// 
			// errorLabel
			// 
			resources.ApplyResources(this.errorLabel, "errorLabel");
			this.errorLabel.ForeColor = System.Drawing.Color.Red;
			this.errorLabel.Name = "errorLabel";
			// 
			// closeButton
			// 
			resources.ApplyResources(this.closeButton, "closeButton");
			this.closeButton.Cursor = Cursors.Arrow;
			this.closeButton.DialogResult = DialogResult.OK;
			this.closeButton.Name = "closeButton";
			this.closeButton.UseVisualStyleBackColor = true;
			// 
			// backgroundWorker
			// 
			this.backgroundWorker.WorkerReportsProgress = true;
			this.backgroundWorker.DoWork += new DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
			this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			// 
			// TestFoldersDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Cursor = Cursors.WaitCursor;
			this.Name = "TestFoldersDialog";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((ISupportInitialize)this.sourcePictureBox).EndInit();
			((ISupportInitialize)this.archivePictureBox).EndInit();
			((ISupportInitialize)this.targetPictureBox).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
