/*
 * A management console form view that shows the state of a Windows service and its log file. It
 * binds to the root scope node and the status control when it initializes. It then subscribes to
 * the node's StatusChanged event so that the status text and the enabled state of the buttons
 * follow the service. Start, stop, reload and logging setup are passed to the root node. One
 * LogConfiguration instance is used for the log path and is also handed to ConfigureLogging.
 */
using Microsoft.ManagementConsole;
using System.IO;
using System.ServiceProcess;
using System.Diagnostics;

namespace Dorveren.Cloud.Printing.UI
{
    class StatusFormView : CloudPrintingFormView
    {
        private CloudPrintingRootNode rootNode;
        private StatusFormControl statusControl;
        private LogConfiguration logConfig = new LogConfiguration();

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);
            // These casts assume the view sits on a CloudPrintingRootNode and hosts a
            // StatusFormControl. Any other type throws InvalidCastException here.
            rootNode = (CloudPrintingRootNode)ScopeNode;
            statusControl = (StatusFormControl)Control;
            rootNode.StatusChanged += new CloudPrintingRootNode.ServiceStatusChanged(rootNode_StatusChanged);
            

            // Fills the controls once now instead of waiting for a StatusChanged event.
            UpdateControlValues();
            UpdateControlButtons();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            base.OnShutdown(status);
            // Detach so the root node stops updating the controls of a view that has shut down.
            rootNode.StatusChanged -= new CloudPrintingRootNode.ServiceStatusChanged(rootNode_StatusChanged);
        }

        // events
        void rootNode_StatusChanged()
        {
            UpdateControlButtons();
            // Only the status text is refreshed here. The service name and the log file box keep
            // their values.
            statusControl.serviceStatusTextBox.Text = rootNode.GetServiceStatus().ToString();
        }

        // Interface
        internal void StartService()
        {
            rootNode.StartService();
        }
        internal void StopService()
        {
            rootNode.StopService();        
        }
        internal void ReloadService()
        {
            rootNode.ReloadService();
        }
        internal void ViewLogfile()
        {
            FileInfo fi = new FileInfo(logConfig.LogFileAbsolute);
            if (!fi.Exists)
            {
                // Creates an empty file when none exists, so that Process.Start always has an
                // existing path to open.
                fi.Create().Close();
            }
            Process.Start(logConfig.LogFileAbsolute);
        }

        internal void ConfigureLogging()
        {
            rootNode.ConfigureLogging(logConfig);
            // Refreshes the log file box after the root node has worked on the shared logConfig.
            UpdateControlValues();
        }

        // Implementation Methods
        private void UpdateControlValues()
        {
            statusControl.serviceNameTextBox.Text = rootNode.GetServiceDisplayName();
            statusControl.serviceStatusTextBox.Text = rootNode.GetServiceStatus().ToString();

            statusControl.logfileTextBox.Text = logConfig.LogFile;
        }

        private void UpdateControlButtons()
        {
            ServiceControllerStatus status = rootNode.GetServiceStatus();
            // Start is enabled only when the service is Stopped, and Stop and Reload only when it
            // is Running. In pending or paused states all three buttons are disabled.
            statusControl.stopButton.Enabled = (status == ServiceControllerStatus.Running);
            statusControl.startButton.Enabled = (status == ServiceControllerStatus.Stopped);
            statusControl.reloadButton.Enabled = (status == ServiceControllerStatus.Running);

        }


    }
}
