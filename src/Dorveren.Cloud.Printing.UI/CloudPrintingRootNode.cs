using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Dorveren.Cloud.Printing.UI.Properties;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using System.Configuration;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// This is the node in the scope tree that is created when the snap-in is initialized.
    /// It creates nodes of type <see cref="ConnectionNode"/>, each which contains nodes that reflect
    /// the folders in the configuration file associated with the connection.
    /// </summary>
    public class CloudPrintingRootNode : ScopeNode, IDisposable
    {
        private const string TAG_ADD_CONNECTION = "AddConnection";
        private const string TAG_START_SERVICE = "StartService";
        private const string TAG_STOP_SERVICE = "StopService";
        private const string TAG_RELOAD_SERVICE = "ReloadService";
        /// <summary>
        /// Custom service control codes must fall in 128–255; the service has to treat 128 as its
        /// reload command.
        /// </summary>
        private const int RELOAD_COMMAND = 128;

        /// <summary>
        /// Creator class of CloudPrintingRootNode can subscribe to an event in CloudPrintingRootNode
        /// in case it wants to know when the Windows service is being stopped or started.
        /// </summary>
        public delegate void ServiceStatusChanged();
        /// <summary>
        /// Raised on a timer thread every second and after each service action, so handlers must
        /// marshal to the UI thread themselves.
        /// </summary>
        public event ServiceStatusChanged StatusChanged;
        
        private String configPath;
        private XmlDocument configDoc;
        private ServiceController serviceController;
        private System.Timers.Timer refreshStatusTimer;
        private bool disposed;

        /// <summary>
        /// Creates the root node and gets settings from the configuration file.
        /// </summary>
        public CloudPrintingRootNode()
        {
            //  When in the console view, this node will appear with its associated icon 
            //  and name in the results pane if  it is selected in the scope pane.  The 
            //  small icons are used for the results pane.  
            this.ImageIndex = 0;
            this.SelectedImageIndex = 0;

            //  Specify the name for this node.  This name displays in the nodes of
            //  the scope pane and serves as a heading for this node's view.
            DisplayName = Resources.SnapIn_title;

            //  You may wish to have the console present a view (also known as a
            //  taskpage) that differs from the default view for a given node.  
            //  Each view is typically specified by a  FormViewDescription object, 
            //  which identifies a Windows Forms UserControl.  Add these FormViewDescriptions 
            //  to the node's ViewDescriptions collection.  By default, 
            //  a view has the same DisplayName  as the node.
            FormViewDescription viewDescription = new FormViewDescription();
            viewDescription.DisplayName = "Status";
            viewDescription.ViewType = typeof(StatusFormView);
            viewDescription.ControlType = typeof(StatusFormControl);
            ViewDescriptions.Add(viewDescription);
            ViewDescriptions.DefaultIndex = 0;
            
            // Initialize configuration data, actions, etc.
            Initialize();

            // Add actions to the right pane
            AddActions();

            // Create a timer to regular intervals check and notify if service is running
            refreshStatusTimer = new System.Timers.Timer(1000);
            // The timer fires every second for the node's lifetime, until Dispose stops it.
            refreshStatusTimer.AutoReset = true;
            refreshStatusTimer.Elapsed += new ElapsedEventHandler(refreshStatusTimer_Elapsed);
            refreshStatusTimer.Start();
        }

        private void refreshStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            OnServiceStatusChanged();
       }

        internal void OnServiceStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged();
            }
        }

        private void Initialize()
        {
            string executingAssemblyCodeBase = Assembly.GetExecutingAssembly().EscapedCodeBase;
            // The service executable is expected in the same folder as this snap-in.
            string configFolder = System.IO.Path.GetDirectoryName(new Uri(executingAssemblyCodeBase).LocalPath);
            string exePath = System.IO.Path.Combine(configFolder, "CloudPrintingService.exe");
            string configFilePath = "CloudPrintingConfig.xml";
            try
            {
                Configuration exeConfig = ConfigurationManager.OpenExeConfiguration(exePath);
                // When the service config or the key is missing, an exception leaves the default
                // name in place. Relative values are resolved against the install folder.
                configFilePath = exeConfig.AppSettings.Settings["configFilePath"].Value;
            }
            catch {   }
            if (string.IsNullOrEmpty(configFilePath))
            {
                configFilePath = "CloudPrintingConfig.xml";
            }
            this.configPath = System.IO.Path.Combine(configFolder, configFilePath);
            Trace.TraceInformation("Using configuration file {0}", configPath);
            configDoc = new XmlDocument();
            // configPath has to be set before Reload runs.
            Reload();
        }

        private void AddActions()
        {
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_AddConnection,
                Resources.SnapInAction_AddConnection_Description, 1, TAG_ADD_CONNECTION));
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_Save,
                Resources.SnapInAction_Save_description, (int)NodeMenuIcons.Save, "SaveConfig"));
            ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_Revert,
                Resources.SnapInAction_Revert_description, (int)NodeMenuIcons.Revert, "Revert"));
        }

        /// <summary>
        /// Called when user selects an action from the views Actions context menu, the actions display in the paneItems.
        /// </summary>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            base.OnAction(action, status);
            switch ((string)action.Tag)
            {
                case TAG_ADD_CONNECTION:
                    AddConnection();
                    break;
                case "SaveConfig":
                    Save();
                    break;
                case "Revert":
                    Reload();
                    break;
            }
        }

        private void AddConnection()
        {
            (SnapIn as CloudPrintingSnapIn).HandleIsModified();
            AddConnectionDialog dialog = new AddConnectionDialog();
            dialog.ConnectionIDTextBox.Text = string.Empty;
            DialogResult result = SnapIn.Console.ShowDialog(dialog);
            if (result == DialogResult.OK)
            {
                XmlElement element = configDoc.CreateElement("connection");
                element.SetAttribute("name", dialog.ConnectionIDTextBox.Text);
                // The new connection is added to both the document and the tree, so Save sees it
                // either way.
                configDoc.DocumentElement.AppendChild(element);
                Children.Add(new ConnectionNode(element));
                SnapIn.IsModified = true;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Removes connection node from this parent node, and also removes any corresponding entry in the
        /// configuration document. Note that changes are not written to the configuration file until Save is called.
        /// </summary>
        public void RemoveConnectionNode(ConnectionNode connectionNode)
        {
            Children.Remove(connectionNode);
            XmlNode node = connectionNode.ConnectionConfig;
            // Matching is by node identity, so the element must be the same instance held by the
            // ConnectionNode.
            foreach (XmlNode conn in configDoc.DocumentElement.ChildNodes)
            {
                if (conn.Equals(node))
                {
                    configDoc.DocumentElement.RemoveChild(conn);
                    // The loop stops right after the removal, because the collection being
                    // enumerated has changed.
                    break;
                }
            }
            // mark this scope root node as modified since the child connection node has been removed
            SnapIn.IsModified = true;
        }

        /// <summary>
        /// Reload configuration from config file.
        /// </summary>
        public void Reload()
        {
            Trace.TraceInformation("Load settings from configuration file");
            try
            {
                // If the file is missing or unreadable, an empty <cloudPrinting/> root is used, so
                // the tree ends up empty.
                configDoc.Load(configPath);
            }
            catch (Exception e)
            {
                Trace.TraceInformation("Using empty settings due to failure when reading configuration file: {0}", e.Message);
                configDoc.LoadXml("<cloudPrinting/>");
            }

            // Remember the list of existing connection nodes (which may have forms open already)
            Dictionary<string, ConnectionNode> connections = new Dictionary<string, ConnectionNode>();
            List<ConnectionNode> duplicates = new List<ConnectionNode>();
            foreach (ScopeNode c in Children)
            {
                ConnectionNode connection = c as ConnectionNode;
                // A second connection of the same name is removed; the file decides which exist.
                if (connections.ContainsKey(connection.Name))
                {
                    duplicates.Add(connection);
                }
                else
                {
                    connections.Add(connection.Name, connection);
                }
            }
            foreach (ConnectionNode duplicate in duplicates)
            {
                Children.Remove(duplicate);
            }
            // Load connections into nodes
            foreach (XmlNode node in configDoc.DocumentElement.ChildNodes)
            {
                if (node.Name.Equals("connection"))
                {
                    XmlNode nameAttribute = node.Attributes.GetNamedItem("name");
                    string connectionName = nameAttribute == null ? string.Empty : nameAttribute.Value;
                    // Existing nodes are reloaded in place rather than recreated, so that views
                    // already open on them stay valid. Connections without a name are matched
                    // under the empty string.
                    if (connections.ContainsKey(connectionName))
                    {
                        connections[connectionName].Reload(node);
                        connections.Remove(connectionName);
                    }
                    else
                    {
                        ConnectionNode connection = new ConnectionNode(node);
                        Children.Add(connection);
                    }
                }
            }
            // All remaining existing connection nodes are removed
            foreach (ConnectionNode removedConnection in connections.Values)
            {
                Children.Remove(removedConnection);
            }
            connections.Clear();

            // Tell the Snap-In that it has been saved; while the node is being constructed it has
            // no snap-in yet.
            if (SnapIn != null)
            {
                SnapIn.IsModified = false;
            }
        }

        /// <summary>
        /// Saves the current configuration to configuration file.
        /// </summary>
        /// <returns><b>true</b> if settings were successfully written to file, else <b>false</b>.</returns>
        public bool Save()
        {
            Trace.TraceInformation("Save settings to configuration file");
            try
            {
                // The document is rebuilt from the tree before saving, so the tree, not the loaded
                // document, is the source of truth.
                rewriteConfigDocument();
                
                // Save settings to file
                configDoc.Save(configPath);
                
                // If service is running, then send reload command to service.
                if (GetServiceStatus() == ServiceControllerStatus.Running)
                {
                    MessageBoxParameters parameters = new MessageBoxParameters();
                    parameters.Buttons = MessageBoxButtons.YesNo;
                    parameters.Caption = Resources.SnapInAction_Reload;
                    parameters.DefaultButton = MessageBoxDefaultButton.Button1;
                    parameters.Icon = MessageBoxIcon.Question;
                    parameters.Text = Resources.Question_reload;
                    DialogResult result = SnapIn.Console.ShowDialog(parameters);
                    if (result == DialogResult.Yes)
                    {
                        ReloadService();
                    }
                }

                // Reset ismodified flag
                SnapIn.IsModified = false;
                
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError("Settings could not be written to configuration file: {0}", e.Message);
                ShowSaveError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Tells the user that settings could not be written, with the reason.
        /// </summary>
        private void ShowSaveError(string reason)
        {
            MessageBoxParameters parameters = new MessageBoxParameters();
            parameters.Buttons = MessageBoxButtons.OK;
            parameters.Caption = Resources.Error_SaveSettings_title;
            parameters.Icon = MessageBoxIcon.Error;
            parameters.Text = String.Format(Resources.Error_SaveSettings_message, reason);
            SnapIn.Console.ShowDialog(parameters);
        }

        private void rewriteConfigDocument()
        {
            // RemoveAll also strips the root's attributes, not only its child elements.
            configDoc.DocumentElement.RemoveAll();
            foreach (ScopeNode c in Children)
            {
                ConnectionNode connection = c as ConnectionNode;
                configDoc.DocumentElement.AppendChild(connection.SaveToXml());
            }    
        }

        /// <summary>
        /// Start DorverenCloudPrinting service if installed.
        /// </summary>
        internal void StartService()
        {
            try
            {
                ServiceControllerStatus status = GetServiceStatus();
                // Start is skipped when the service is running or already starting, because Start
                // would throw in those states.
                if (status != ServiceControllerStatus.Running && status != ServiceControllerStatus.StartPending)
                {
                    Trace.TraceInformation("Starting DorverenCloudPrinting service");
                    // This uses the field directly; GetServiceStatus above has already created it.
                    serviceController.Start();
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Unable to start DorverenCloudPrinting service: {0}", e.Message);
                MessageBox.Show(String.Format(Resources.Error_StartService_message, e.Message), Resources.Error_StartService_title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            OnServiceStatusChanged();
        }

        /// <summary>
        /// Stops DorverenCloudPrinting service if installed.
        /// </summary>
        internal void StopService()
        {
            try
            {
                switch (GetServiceStatus())
                {
                    // Stop is skipped when the service is stopped or already stopping.
                    case ServiceControllerStatus.Stopped:
                    case ServiceControllerStatus.StopPending:
                        break;
                    default:
                        Trace.TraceInformation("Stopping DorverenCloudPrinting service");
                        GetServiceController().Stop();
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Unable to stop DorverenCloudPrinting service: {0}", e.Message);
                MessageBox.Show(String.Format(Resources.Error_StopService_message, e.Message), Resources.Error_StopService_title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            OnServiceStatusChanged();
        }

        /// <summary>
        /// Sends a Reload Config command to the Cloud Printing Service.
        /// </summary>
        internal void ReloadService()
        {
            try
            {
                Trace.TraceInformation("Sending Reload command to DorverenCloudPrinting service");
                // If the service is not running, this throws and the user sees the error.
                GetServiceController().ExecuteCommand(RELOAD_COMMAND);
            }
            catch (Exception e)
            {
                Trace.TraceError("Unable to Reload DorverenCloudPrinting: {0}", e.Message);
                MessageBox.Show(String.Format(Resources.Error_ReloadService_message, e.Message), Resources.Error_ReloadService_title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            OnServiceStatusChanged();
        }

        /// <summary>
        /// Retrieves the current service status.
        /// </summary>
        internal ServiceControllerStatus GetServiceStatus()
        {
            // Refresh is needed because ServiceController caches Status after the first read.
            GetServiceController().Refresh();
            return GetServiceController().Status;
        }

        /// <summary>
        /// Gets the service display name from the <see cref="ServiceController"/>
        /// </summary>
        internal string GetServiceDisplayName()
        {
            return GetServiceController().DisplayName;
        }

        private ServiceController GetServiceController()
        {
            // The controller is created on first use and disposed in Dispose.
            if (serviceController == null)
            {
                serviceController = new ServiceController("DorverenCloudPrinting");
            }
            return serviceController;
        }

        /// <summary>
        /// Displays a Configure Logging dialog where user can change logging settings.
        /// </summary>
        /// <param name="logConfig">Contains logging settings read from configuration.</param>
        internal void ConfigureLogging(LogConfiguration logConfig)
        {
            ConfigureLoggingDialog dialog = new ConfigureLoggingDialog(logConfig);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    logConfig.Save();
                }
                catch (Exception e)
                {
                    ShowSaveError(e.Message);
                }
            }
            else
            {
                // On cancel, the file is read again so that edits made in the dialog are thrown
                // away.
                logConfig.Read();
            }
            dialog.Dispose();
        }

        #region IDisposable Members

        /// <summary>
        /// Overridden from <see cref="IDisposable.Dispose"/>. Remember to call SuppressFinalize.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes sure the associated <see cref="ServiceController"/> object is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (serviceController != null)
                    {
                        serviceController.Dispose();
                        serviceController = null;
                    }
                    // The timer is disposed here, which stops the once-a-second StatusChanged
                    // events.
                    if (refreshStatusTimer != null)
                    {
                        refreshStatusTimer.Dispose();
                        refreshStatusTimer = null;
                    }
                }
                disposed = true;
            }
        }
        #endregion
    }
}
