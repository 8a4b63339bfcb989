/*
 * Provides the user control shown inside a management console form view. Each button forwards its
 * click to the StatusFormView it is given, which does the actual work. Initialize has to run
 * before any click, because the handlers use statusView without checking it for null. The
 * constructor also puts the current version into the version label.
 */
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using System;

namespace Dorveren.Cloud.Printing.UI
{
	public partial class StatusFormControl : UserControl, IFormViewControl
	{
		/// <summary>
		/// This stays null until Initialize runs.
		/// </summary>
		private StatusFormView statusView;
		public StatusFormControl()
		{
			this.Dock = DockStyle.Fill;
			InitializeComponent();
			// This has to come after InitializeComponent, which creates versionLabel and loads its
			// text from resources.
			modifyLabels();
		}

		#region user interaction handling
		private void startButton_Click(object sender, System.EventArgs e)
		{
			this.statusView.StartService();
		}

		private void stopButton_Click(object sender, EventArgs e)
		{
			this.statusView.StopService();
		}

		private void reloadButton_Click(object sender, EventArgs e)
		{
			this.statusView.ReloadService();
		}

		private void viewButton_Click(object sender, EventArgs e)
		{
			this.statusView.ViewLogfile();
		}

		private void configureButton_Click(object sender, EventArgs e)
		{
			this.statusView.ConfigureLogging();
		}

		#endregion

		#region implementation of IFormViewControl

		public void Initialize(FormView view)
		{
			// The cast throws InvalidCastException if the host passes any view other than a
			// StatusFormView.
			this.statusView = (StatusFormView)view;
		}
		private void modifyLabels()
		{
			// The text loaded from resources serves as the format string, so a {0} in it is
			// replaced with the version. Running this a second time would find no placeholder
			// left.
			this.versionLabel.Text = string.Format(this.versionLabel.Text, CloudPrintingSnapIn.GetActualVersionString());
		}
		#endregion
	}
}
