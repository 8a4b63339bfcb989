using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Adapter4Erp.impl.util.encryption;
using Dorveren.Cloud.Printing.UI.Properties;
using Microsoft.ManagementConsole;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// This class represents a configured connection for polling or pushing print items
    /// </summary>
    public class ConnectionNode : ScopeNode, INodeState
    {
        /// <summary>
        /// A value that represents the configuration of a connection
        /// </summary>
        private XmlNode connectionConfig;
        /// <summary>
        /// The type of authentication to use when connecting to LN 
        /// </summary>
        private String authenticationType;
        /// <summary>
        /// The LN user name to authenticate with
        /// </summary>
        private String username;
        /// <summary>
        /// Encrypted LN password to authenticate with
        /// </summary>
        private String encryptedPassword;
        /// <summary>
        /// The LN URL suffix to connect to
        /// </summary>
        private String baseURL;
        /// <summary>
        /// The LN environment to connect to
        /// </summary>
        private String environment;
        /// <summary>
        /// The name of this connection as defined in LN
        /// </summary>
        private String command;
        /// <summary>
        /// The ionapi credentials in JSON format
        /// </summary>
        private String ionapiJson;
        /// <summary>
        /// Filename of the ionapi credentials
        /// </summary>
        private String ionapiFile;
        /// <summary>
        /// Print all printers defined in LN
        /// </summary>
        private Boolean useAllPrinters;

        /// <summary>
        /// The initial name of this connection (based on the connection configuration)
        /// </summary>
        private String name = "no-name";

        /// <summary>
        /// Whether this connection is enabled or paused
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// The interval for polling print items for this connection
        /// </summary>
        private int pollingInterval = 60;

        /// <summary>
        /// Map the printer paths to printer configs
        /// </summary>
        SortedDictionary<string, XmlNode> printerConfigurations = new SortedDictionary<string, XmlNode>();

        /// <summary>
        /// Map the file share paths to file share configs
        /// </summary>
        SortedDictionary<string, XmlNode> fileShareConfigurations = new SortedDictionary<string, XmlNode>();

        /// <summary>
        /// Map the transfer folder names to folder configs
        /// </summary>
        SortedDictionary<string, XmlNode> transferFolderConfigurations = new SortedDictionary<string, XmlNode>();

        private string retrieverType = "Dorveren.Cloud.Printing.LN.LNPrintItemRetriever";

        /// <summary>
        /// Whether this connection node is being deleted
        /// </summary>
        private bool isBeingDeleted;

        /// <summary>
        /// For OAuth2 authenticated connections to LN this indicates if the WCF client will stay open or should be closed after every request 
        /// </summary>
        private bool keepOpen = false;
        /// <summary>
        /// The tag for the AddPrinter action
        /// </summary>
        private const string TAG_ADD_PRINTER = "AddPrinter";
        /// <summary>
        /// The tag for the AddFileShare action
        /// </summary>
        private const string TAG_ADD_FILE_SHARE = "AddFileShare";
        /// <summary>
        /// The tag for the AddUploadFolder action
        /// </summary>
        private const string TAG_ADD_UPLOAD_FOLDER = "AddUploadFolder";
        /// <summary>
        /// The tag for the AddDownloadFolder action
        /// </summary>
        private const string TAG_ADD_DOWNLOAD_FOLDER = "AddDownloadFolder";

        /// <summary>
        /// Create a new instance of this connection node
        /// </summary>
        /// <param name="connectionConfig">A value that represents the configuration of a connection</param>
        public ConnectionNode(XmlNode connectionConfig)
            : base()
        {
            this.ImageIndex = 1;
            this.SelectedImageIndex = 1;

            // The config must be set before ParseConfig, which reads from it. ParseConfig also
            // sets the display name through Name and IsEnabled.
            this.connectionConfig = connectionConfig;
            ParseConfig();

            this.EnabledStandardVerbs = StandardVerbs.Rename | StandardVerbs.Delete;

            FormViewDescription description = new FormViewDescription();
            description.DisplayName = "LN Connection Settings";
            description.ViewType = typeof(ConnectionFormView);
            description.ControlType = typeof(ConnectionFormControl);
            this.ViewDescriptions.Add(description);
            this.ViewDescriptions.DefaultIndex = 0;

            AddActions();
        }

        /// <summary>
        /// Add actions available for this node
        /// </summary>
        private void AddActions()
        {
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_AddPrinter, Resources.SnapInAction_AddPrinter_description, 2, TAG_ADD_PRINTER));
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_AddFileShare, Resources.SnapInAction_AddFileShare_description, 5, TAG_ADD_FILE_SHARE));
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_AddDownloadFolder, Resources.SnapInAction_AddDownloadFolder_description, 6, TAG_ADD_DOWNLOAD_FOLDER));
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_AddUploadFolder, Resources.SnapInAction_AddUploadFolder_description, 7, TAG_ADD_UPLOAD_FOLDER));
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_Save, Resources.SnapInAction_Save_description, (int)NodeMenuIcons.Save, "SaveConfig"));
            this.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.SnapInAction_Revert, Resources.SnapInAction_Revert_description, (int)NodeMenuIcons.Revert, "Revert"));
        }

        /// <summary>
        /// Parse the XML configuration 
        /// </summary>
        private void ParseConfig()
        {
            // Setting Name also refreshes DisplayName. Without a name attribute the node keeps
            // "no-name".
            XmlNode name = connectionConfig.Attributes.GetNamedItem("name");
            if (name != null)
            {
                this.Name = name.Value;
            }

            // Parse properties from the config
            ReadAttributePropertiesFromXml();
            // Connection properties are read only when an itemRetriever element exists. Without
            // one, the previous values and the default retriever type stay.
            XmlElement itemRetrieverElement = connectionConfig.SelectSingleNode("./itemRetriever") as XmlElement;
            if (itemRetrieverElement != null)
            {
                string retrieverTypeAttribute = itemRetrieverElement.GetAttribute("type");
                if (!string.IsNullOrEmpty(retrieverTypeAttribute))
                {
                    this.retrieverType = retrieverTypeAttribute;
                }
                ReadConnectionPropertiesFromXml();
            }

            // The maps are cleared first, so entries removed from the XML disappear on reload.
            printerConfigurations.Clear();
            // Only printer elements that have a path attribute are loaded. With duplicate paths,
            // the last element wins.
            foreach (XmlNode node in connectionConfig.SelectNodes("./printer[@path]"))
            {
                printerConfigurations[node.Attributes["path"].Value] = node;
            }
            fileShareConfigurations.Clear();
            foreach (XmlNode node in connectionConfig.SelectNodes("./fileShare[@path]"))
            {
                fileShareConfigurations[node.Attributes["path"].Value] = node;
            }
            transferFolderConfigurations.Clear();
            // Download and upload folders share one dictionary keyed by name. A download folder
            // and an upload folder with the same name cannot both be kept: the upload folder, read
            // later, replaces the download folder.
            foreach (XmlNode node in this.ConnectionConfig.SelectNodes("./downloadFolder[@name]"))
            {
                transferFolderConfigurations[node.Attributes["name"].Value] = node;
            }
            foreach (XmlNode node in this.ConnectionConfig.SelectNodes("./uploadFolder[@name]"))
            {
                transferFolderConfigurations[node.Attributes["name"].Value] = node;
            }
        }

        /// <summary>
        /// Reload the child nodes based on the content of connectionConfig. Prefer to reload the printer nodes, 
        /// but delete and create new ones when necessary;
        /// </summary>
        private void RefreshChildNodes()
        {
            Dictionary<string, PrinterNode> printerMap = new Dictionary<string, PrinterNode>();
            Dictionary<string, FileShareNode> fileShareMap = new Dictionary<string, FileShareNode>();
            Dictionary<string, TransferFolderNode> folderMap = new Dictionary<string, TransferFolderNode>();

            // Existing child nodes are indexed by name. Configured entries then either reload the
            // matching node or create a new one. Whatever is left in the maps afterwards is no
            // longer configured and is removed. Reusing nodes keeps their place in the tree.
            foreach (ScopeNode node in this.Children)
            {
                if (node is PrinterNode)
                {
                    PrinterNode printerNode = (PrinterNode)node;
                    printerMap[printerNode.PrintDestinationName] = printerNode;
                }
                else if (node is FileShareNode)
                {
                    FileShareNode fileShareNode = (FileShareNode)node;
                    fileShareMap[fileShareNode.FileShareName] = fileShareNode;
                }
                else if (node is TransferFolderNode)
                {
                    TransferFolderNode folderNode = (TransferFolderNode)node;
                    folderMap[folderNode.Name] = folderNode;
                }
            }

            foreach (string path in printerConfigurations.Keys)
            {
                if (printerMap.ContainsKey(path))
                {
                    printerMap[path].Reload(printerConfigurations[path]);
                    printerMap.Remove(path);
                }
                else
                {
                    PrinterNode newNode = new PrinterNode();
                    AddChildNode(newNode);
                    newNode.Initialize(printerConfigurations[path]);
                }
            }
            foreach (string path in fileShareConfigurations.Keys)
            {
                if (fileShareMap.ContainsKey(path))
                {
                    fileShareMap[path].Reload(fileShareConfigurations[path]);
                    fileShareMap.Remove(path);
                }
                else
                {
                    FileShareNode newNode = new FileShareNode();
                    AddChildNode(newNode);
                    newNode.Initialize(fileShareConfigurations[path]);
                }
            }
            foreach (string name in transferFolderConfigurations.Keys)
            {
                if (folderMap.ContainsKey(name))
                {
                    folderMap[name].Reload(transferFolderConfigurations[name]);
                    folderMap.Remove(name);
                }
                else
                {
                    XmlNode folderNode = transferFolderConfigurations[name];
                    // Anything that is not a downloadFolder becomes an upload folder here. Only
                    // downloadFolder and uploadFolder elements are ever loaded into this map.
                    if (folderNode.Name.Equals("downloadFolder"))
                    {
                        AddChildNode(new DownloadFolderNode(folderNode), name);
                    }
                    else
                    {
                        AddChildNode(new UploadFolderNode(folderNode), name);
                    }
                }
            }
            foreach (PrinterNode node in printerMap.Values)
            {
                // This printer is no longer configured, remove it
                this.Children.Remove(node);
            }
            foreach (FileShareNode node in fileShareMap.Values)
            {
                // This file share is no longer configured, remove it
                this.Children.Remove(node);
            }
            foreach (TransferFolderNode node in folderMap.Values)
            {
                // This folder is no longer configured, remove it
                this.Children.Remove(node);
            }
        }

        /// <summary>
        /// Read this connection's properties from the XML configuration
        /// </summary>
        internal void ReadPropertiesFromXml()
        {
            ReadConnectionPropertiesFromXml();
            // Unlike ParseConfig, this also reads the connection elements when no itemRetriever
            // element exists, clearing each missing value to null.
            ReadAttributePropertiesFromXml();
        }
        /// <summary>
        /// Read this connection's properties from the XML configuration
        /// </summary>
        private void ReadConnectionPropertiesFromXml()
        {
            TryParseNodeText("./itemRetriever/lnConnection/authenticationType", ref this.authenticationType);
            TryParseNodeText("./itemRetriever/lnConnection/username", ref this.username);
            TryParseNodeText("./itemRetriever/lnConnection/password", ref this.encryptedPassword);
            TryParseNodeText("./itemRetriever/lnConnection/baseURL", ref this.baseURL);
            TryParseNodeText("./itemRetriever/lnConnection/environment", ref this.environment);
            TryParseNodeText("./itemRetriever/lnConnection/command", ref this.command);
            TryParseNodeText("./itemRetriever/lnConnection/ionapiJson", ref this.ionapiJson);
            TryParseNodeText("./itemRetriever/lnConnection/ionapiFile", ref this.ionapiFile);
        }
        /// <summary>
        /// Read this connection's properties from the XML configuration
        /// </summary>
        private void ReadAttributePropertiesFromXml()
        {
            XmlNode enabledNode = connectionConfig.Attributes.GetNamedItem("enabled");
            // Defaults to enabled. Only the text "false", in any casing, disables the connection.
            // Any other value, such as "0" or "no", leaves it enabled.
            this.IsEnabled = true;
            if (enabledNode != null)
            {
                string value = enabledNode.Value;
                if (bool.FalseString.Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    this.IsEnabled = false;
                }
            }

            XmlNode allPrintersNode = connectionConfig.Attributes.GetNamedItem("allPrinters");
            // Reset before reading, so a removed attribute turns the flag off on reload. Only
            // "true", in any casing, turns it on.
            this.useAllPrinters = false;
            if (allPrintersNode != null)
            {
                string value = allPrintersNode.Value;
                if (bool.TrueString.Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    this.useAllPrinters = true;
                }
            }

            XmlNode pollingIntervalNode = connectionConfig.Attributes.GetNamedItem("pollingInterval");
            if (pollingIntervalNode != null)
            {
                try
                {
                    // An unparsable or overflowing value is ignored and the current in-memory
                    // value is kept. That is 60 on a freshly constructed node, or the previous
                    // value on a reload.
                    this.pollingInterval = Int32.Parse(pollingIntervalNode.Value);
                }
                catch
                {
                    // fallthrough; use the in-memory value
                }
            }

            XmlNode keepOpenNode = connectionConfig.Attributes.GetNamedItem("keepOpen");
            // Reset before reading, so only "true", in any casing, enables keepOpen.
            this.keepOpen = false;
            if (keepOpenNode != null)
            {
                this.keepOpen = bool.TrueString.Equals(keepOpenNode.Value, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// When showing the child nodes in the SelectedPane in the right of the ConnectionNode in the TreeView in the left. 
        /// This will create a ScopeNode for every configured printer
        /// </summary>
        /// <param name="status">Handling of asynchronous events</param>
        protected override void OnExpand(AsyncStatus status)
        {
            // Expanding rebuilds all children from the in-memory maps, so node state not stored in
            // those maps is discarded.
            this.Children.Clear();
            foreach (string path in printerConfigurations.Keys)
            {
                PrinterNode newNode = new PrinterNode();
                AddChildNode(newNode);
                // Tell the printer node with what it should work
                newNode.Initialize(printerConfigurations[path]);
            }
            foreach (string path in fileShareConfigurations.Keys)
            {
                FileShareNode newNode = new FileShareNode();
                AddChildNode(newNode);
                // Tell the file share node with what it should work
                newNode.Initialize(fileShareConfigurations[path]);
            }
            foreach (string name in transferFolderConfigurations.Keys)
            {
                XmlNode folderNode = transferFolderConfigurations[name];
                if (folderNode.Name.Equals("downloadFolder"))
                {
                    AddChildNode(new DownloadFolderNode(folderNode));
                }
                else if (folderNode.Name.Equals("uploadFolder"))
                {
                    AddChildNode(new UploadFolderNode(folderNode));
                }
            }
        }

        /// <summary>
        /// Try to parse text from a child node
        /// </summary>
        /// <param name="xpath">xpath to the text-node</param>
        /// <param name="value">the value that needs to be assigned if the text-node was found</param>
        private void TryParseNodeText(string xpath, ref string value)
        {
            XmlNode textNode = connectionConfig.SelectSingleNode(xpath);
            if (textNode != null)
            {
                string nodeValue = textNode.InnerText;
                if (nodeValue != null)
                {
                    value = nodeValue;
                    return;
                }
            }
            else
            {
                // A missing element resets the field to null, so a stale value never survives a
                // reload. A present element always assigns its text, and an empty element yields
                // an empty string rather than null.
                value = null;
            }
        }

        /// <summary>
        /// When an action is clicked in the ActionsPane 
        /// </summary>
        /// <param name="action">The action object that was clicked</param>
        /// <param name="status">Handling of asynchronous events</param>
        protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status)
        {
            switch ((string)action.Tag)
            {
                case TAG_ADD_PRINTER:
                    this.AddPrinter();
                    break;
                case TAG_ADD_FILE_SHARE:
                    this.AddFileShare();
                    break;
                case "Revert":
                    ((CloudPrintingRootNode)this.Parent).Reload();
                    break;
                case "SaveConfig":
                    ((CloudPrintingRootNode)this.Parent).Save();
                    break;
                case TAG_ADD_DOWNLOAD_FOLDER:
                    this.AddDownloadFolder();
                    break;
                case TAG_ADD_UPLOAD_FOLDER:
                    this.AddUploadFolder();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Show an AddPrinterDialog to let the user choose a new printer to add
        /// </summary>
        private void AddPrinter()
        {
            AddPrinterDialog dialog = new AddPrinterDialog(this);
            if (this.SnapIn.Console.ShowDialog(dialog) == DialogResult.OK)
            {
                string printerPath = dialog.uncPathComboBox.Text;

                XmlElement printerConfig = connectionConfig.OwnerDocument.CreateElement("printer");
                printerConfig.SetAttribute("path", printerPath);
                // Indexed by path, so adding a path that already exists replaces its config in the
                // map.
                this.printerConfigurations[printerPath] = printerConfig;

                // Add a new child printer node
                PrinterNode newNode = new PrinterNode();
                AddChildNode(newNode, printerPath);
                // Tell the printer node with what it should work
                newNode.Initialize(printerConfig);

                // Mark the Configuration as modified
                this.SnapIn.IsModified = true;
            }
            // The dialog is disposed whether it was confirmed or cancelled.
            dialog.Dispose();
        }

        /// <summary>
        /// Show an AddFileShareDialog to let the user choose a new file share location to add
        /// </summary>
        private void AddFileShare()
        {
            AddFileShareDialog dialog = new AddFileShareDialog(this);
            if (this.SnapIn.Console.ShowDialog(dialog) == DialogResult.OK)
            {
                string fileSharePath = dialog.uncPathText.Text;
                // The checkbox value is stored as lower-case "true" or "false".
                bool overwriteExisting = dialog.overwriteExistingCheckBox.Checked;

                XmlElement fileShareConfig = connectionConfig.OwnerDocument.CreateElement("fileShare");
                fileShareConfig.SetAttribute("path", fileSharePath);
                fileShareConfig.SetAttribute("overwriteExisting", overwriteExisting.ToString().ToLower());
                XmlElement itemPrinterConfig = connectionConfig.OwnerDocument.CreateElement("itemPrinter");
                itemPrinterConfig.SetAttribute("type", "Dorveren.Cloud.Printing.FileShareItemPrinter");
                fileShareConfig.AppendChild(itemPrinterConfig);
                this.fileShareConfigurations[fileSharePath] = fileShareConfig;

                // Add a new child file share node
                FileShareNode newNode = new FileShareNode();
                AddChildNode(newNode, fileSharePath);
                // Tell the file share node with what it should work
                newNode.Initialize(fileShareConfig);

                // Mark the Configuration as modified
                this.SnapIn.IsModified = true;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Show an AddDownloadFolderDialog to let the user choose a new download folder to add
        /// </summary>
        private void AddDownloadFolder()
        {
            (this.SnapIn as CloudPrintingSnapIn).HandleIsModified(); // must be called before modify
            // The existing names cover both download and upload folders, because they share one
            // map and names must be unique across both.
            List<string> existingNames = this.transferFolderConfigurations.Keys.ToList();
            AddDownloadFolderDialog dialog = new AddDownloadFolderDialog(existingNames);
            if (this.SnapIn.Console.ShowDialog(dialog) == DialogResult.OK)
            {
                String name = dialog.nameTextBox.Text;

                XmlElement folderConfig = connectionConfig.OwnerDocument.CreateElement("downloadFolder");
                folderConfig.SetAttribute("name", name);
                // New folders start disabled, with archive and overwrite on. Values are written as
                // lower-case "false" and "true".
                folderConfig.SetAttribute("enabled", bool.FalseString.ToLower());
                folderConfig.SetAttribute("archive", bool.TrueString.ToLower());
                folderConfig.SetAttribute("overwrite", bool.TrueString.ToLower());
                this.transferFolderConfigurations[name] = folderConfig;

                AddChildNode(new DownloadFolderNode(folderConfig), name);
                this.SnapIn.IsModified = true;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Show an AddUploadFolderDialog to let the user choose a new upload folder to add
        /// </summary>
        private void AddUploadFolder()
        {
            (this.SnapIn as CloudPrintingSnapIn).HandleIsModified(); // must be called before collection
            List<string> existingNames = this.transferFolderConfigurations.Keys.ToList();
            AddUploadFolderDialog dialog = new AddUploadFolderDialog(existingNames);
            if (this.SnapIn.Console.ShowDialog(dialog) == DialogResult.OK)
            {
                String name = dialog.nameTextBox.Text;

                XmlElement folderConfig = connectionConfig.OwnerDocument.CreateElement("uploadFolder");
                folderConfig.SetAttribute("name", name);
                folderConfig.SetAttribute("enabled", bool.FalseString.ToLower());
                folderConfig.SetAttribute("archive", bool.TrueString.ToLower());
                folderConfig.SetAttribute("overwrite", bool.TrueString.ToLower());
                this.transferFolderConfigurations[name] = folderConfig;

                AddChildNode(new UploadFolderNode(folderConfig), name);
                this.SnapIn.IsModified = true;
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Add a child node. 
        /// In case of PrinterNode: sort based on PrintDestinationName, PrinterNodes are added before FileShareNodes.         
        /// In case of FileShareNodes: sort based on PrintDestinationName, FileShareNodes are added after PrinterNodes.         
        /// In case of TransferFolderNode; sort based on Name, TransferFolderNode's are added arfter PrinterNodes and FileShareNodes.         
        /// </summary>
        /// <param name="child"></param>
        /// <param name="name"></param>
        private void AddChildNode(ScopeNode child, String name = null)
        {
            // Children are kept in three groups: printers, then file shares, then transfer
            // folders. The search starts at the end of the list and moves left past later groups,
            // then past same-type nodes whose name sorts after the new one. Example: with printers
            // A and C, file share X, and folder F, adding printer B first skips F and X (index 2),
            // then skips C (index 1), and stops at A, so B is inserted at index 1.
            int index = this.Children.Count;

            if (child is PrinterNode)
            {
                // printers show up first
                while (index > 0 && (this.Children[index - 1] is FileShareNode || this.Children[index - 1] is TransferFolderNode))
                {
                    --index;
                }
                // sort by path
                if (name != null)
                {
                    while (index > 0 && (this.Children[index - 1] is PrinterNode)) {
                        PrinterNode aPrinterNode = this.Children[index - 1] as PrinterNode;
                        // CompareTo is culture-sensitive, while the SortedDictionary keys use the
                        // default comparer. Both order by the same culture rules.
                        if (name.CompareTo(aPrinterNode.PrintDestinationName) < 0) {
                            --index;
                        }
                        else {
                            break;
                        }
                    }
                }
            }
            else if (child is FileShareNode)
            {
                // fileShares show up after printers
                while (index > 0 && this.Children[index - 1] is TransferFolderNode)
                {
                    --index;
                }
                // sort by path
                if (name != null)
                {
                    while (index > 0 && (this.Children[index - 1] is FileShareNode))
                    {
                        FileShareNode aFileShareNode = this.Children[index - 1] as FileShareNode;
                        if (name.CompareTo(aFileShareNode.PrintDestinationName) < 0)
                        {
                            --index;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else if (child is TransferFolderNode)
            {
                // sort by path
                if (name != null)
                {
                    while (index > 0 && (this.Children[index - 1] is TransferFolderNode))
                    {
                        TransferFolderNode aFolderNode = this.Children[index - 1] as TransferFolderNode;
                        if (name.CompareTo(aFolderNode.Name) < 0)
                        {
                            --index;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            this.Children.Insert(index, child);
            if (child is TransferFolderNode)
            {
                // A folder node is named before it has a parent, so only now can its name show
                // this connection's state.
                ((TransferFolderNode)child).UpdateDisplayName();
            }
        }

        /// <summary>
        /// Attempt to create a list of available printers based upon the current configuration
        /// </summary>
        /// <returns>A list of available printers based upon the current configuration</returns>
        internal List<string> GetAvailablePrinters()
        {
            List<string> printers = new List<string>();
            QueryClient queryClient = null;
            try
            {
                queryClient = new QueryClient();
                LNConnectionData connectionData = this.GetLnConnectionData();
                printers.AddRange(queryClient.GetAvailablePrinters(connectionData));
                // Close is reached only on success. Any exception, from connecting or from the
                // query, aborts the client and yields an empty list instead of an error.
                queryClient.Close();
            }
            catch
            {
                if (queryClient != null)
                {
                    queryClient.AbortChannel();
                }
                // Something went wrong; fall through and return an empty list of available printers
            }
            return printers;
        }

        /// <summary>
        /// Get the LN connection data for this connection configuration
        /// </summary>
        /// <returns></returns>
        internal LNConnectionData GetLnConnectionData()
        {
            // The stored encrypted password is passed, not the decrypted Password property.
            return new LNConnectionData(this.AuthenticationType, this.BaseURL, this.Environment, this.Username, this.encryptedPassword, this.Command, this.IonapiJson, this.Name);
        }

        #region Properties

        /// <summary>
        /// The type of authentication to use when connecting to LN 
        /// </summary>
        public string AuthenticationType
        {
            get { return this.authenticationType; }
            set { this.authenticationType = value; }
        }

        /// <summary>
        /// The LN URL suffix to connect to
        /// </summary>
        public string BaseURL
        {
            get { return this.baseURL; }
            set { this.baseURL = value; }
        }

        /// <summary>
        /// The LN environment to connect to
        /// </summary>
        public string Environment
        {
            get { return this.environment; }
            set { this.environment = value; }
        }

        /// <summary>
        /// The LN user name to authenticate with
        /// </summary>
        public string Username
        {
            get { return this.username; }
            set { this.username = value; }
        }

        /// <summary>
        /// The LN password to authenticate with, stored encrypted
        /// </summary>
        public string Password
        {
            get
            {
                // Null and empty both read as null, and setting null or empty clears the stored
                // value. Only non-empty text is encrypted.
                if (String.IsNullOrEmpty(this.encryptedPassword))
                {
                    return null;
                }
                else
                {
                    return PasswordEncryption.getDecryptedPasswords(this.encryptedPassword);
                }
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    this.encryptedPassword = null;
                }
                else
                {
                    this.encryptedPassword = PasswordEncryption.getEncryptionPassword(value);
                }
            }
        }

        /// <summary>
        /// The LN command to execute
        /// </summary>
        public string Command
        {
            get { return this.command; }
            set { this.command = value; }
        }

        /// <summary>
        /// The ionapi credentials in JSON
        /// </summary>
        public string IonapiJson
        {
            get { return this.ionapiJson; }
            set { this.ionapiJson = value; }
        }

        /// <summary>
        /// Filename of the ionapi credentials
        /// </summary>
        public string IonapiFile
        {
            get { return this.ionapiFile; }
            set { this.ionapiFile = value; }
        }

        /// <summary>
        /// Name of the connection as shown in the UI
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.DisplayName = NodeUtils.GetDisplayName(this.name, this.isEnabled);
            }
        }

        /// <summary>
        /// Whether this connection is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                this.isEnabled = value;
                this.DisplayName = NodeUtils.GetDisplayName(this.name, this.isEnabled);
                // Also update this node's children (for which the color information depends partly on the parent
                foreach (ScopeNode child in Children)
                {
                    if (child is PrinterNode)
                    {
                        ((PrinterNode)child).UpdateDisplayName();
                    }
                    else if (child is FileShareNode)
                    {
                        ((FileShareNode)child).UpdateDisplayName();
                    }
                    else if (child is TransferFolderNode)
                    {
                        ((TransferFolderNode)child).UpdateDisplayName();
                    }
                }
            }
        }

        /// <summary>
        /// Whether this connection uses all printers defined in LN
        /// </summary>
        public bool UseAllPrinters
        {
            get { return useAllPrinters; }
            set { useAllPrinters = value; }
        }

        /// <summary>
        /// The interval this connection should use for polling the preset time
        /// </summary>
        public int PollingInterval
        {
            get { return this.pollingInterval; }
            set { this.pollingInterval = value; }
        }

        /// <summary>
        /// For OAuth2 authenticated connections to LN this indicates if the WCF client will stay open or should be closed after every request 
        /// </summary>
        public bool KeepOpen
        {
            get { return this.keepOpen; }
            set { this.keepOpen = value; }
        }

        /// <summary>
        /// The configuration of this connection
        /// </summary>
        public XmlNode ConnectionConfig
        {
            get { return connectionConfig; }
        }
        #endregion

        /// <summary>
        /// When this node is deleted, remove it from the root node
        /// </summary>
        /// <param name="status">Handling of synchronous events</param>
        protected override void OnDelete(SyncStatus status)
        {
            // The flag is set before the node is removed from the root, so code that runs during
            // removal can see it.
            this.IsBeingDeleted = true;
            ((CloudPrintingRootNode)this.Parent).RemoveConnectionNode(this);
        }

        /// <summary>
        /// When this node is renamed, update the name and mark the configuration as modified
        /// </summary>
        /// <param name="newText">The new text of the node</param>
        /// <param name="status">Handling of synchronous events</param>
        protected override void OnRename(string newText, SyncStatus status)
        {
            string oldName = this.Name;
            // An empty new name leaves the current name unchanged. GetBareName is applied to the
            // text before it is stored. The configuration is marked modified only when the name
            // actually changes.
            if (!String.IsNullOrEmpty(newText))
            {
                string bareName = NodeUtils.GetBareName(newText);
                this.Name = bareName;
            }
            if (!oldName.Equals(this.Name))
            {
                this.SnapIn.IsModified = true;
            }
        }

        /// <summary>
        /// Serialize the changes back to the XML in memory
        /// </summary>
        /// <returns>The XML node with this connection configured</returns>
        public XmlNode SaveToXml()
        {
            XmlDocument document = connectionConfig.OwnerDocument;
            // Overwrite the current config
            // We use the XmlElement implementation because we want the RemoveAll() method
            XmlElement connectionElement = this.connectionConfig as XmlElement; 
            // RemoveAll clears both the attributes and the children of this element. Everything
            // the connection needs is rewritten below, and the stored printer, file share and
            // folder nodes are appended again. Any attribute or child not written here is dropped
            // from the saved XML.
            connectionElement.RemoveAll();

            connectionElement.SetAttribute("name", this.name);
            if (!this.isEnabled)
            {
                // enabled is written only when false, because a missing attribute reads back as
                // enabled. Values are written in lower case, and reading accepts any casing.
                connectionElement.SetAttribute("enabled", bool.FalseString.ToLower());
            }
            if (this.useAllPrinters)
            {
                connectionElement.SetAttribute("allPrinters", bool.TrueString.ToLower());
            }
            // pollingInterval is always written, so the value stays the same across save and
            // reload.
            connectionElement.SetAttribute("pollingInterval", this.pollingInterval.ToString());
            if (this.keepOpen)
            {
                connectionElement.SetAttribute("keepOpen", bool.TrueString.ToLower());
            }

            // The itemRetriever element is always written with the retriever type. It is the
            // default type unless the loaded XML named another one.
            XmlElement itemRetrieverElement = document.CreateElement("itemRetriever");
            itemRetrieverElement.SetAttribute("type", this.retrieverType);
            connectionElement.AppendChild(itemRetrieverElement);

            XmlElement lnConnectionElement = document.CreateElement("lnConnection");
            itemRetrieverElement.AppendChild(lnConnectionElement);
            bool authOAuth = false;
            if (!String.IsNullOrEmpty(this.authenticationType))
            {
                authOAuth = this.authenticationType.Equals("OAuth2");

                AddTextElement(lnConnectionElement, "authenticationType", this.authenticationType);
            }

            // For "OAuth2" only the ionapi data and the environment are written. Username,
            // password, baseURL and command stay in memory but are left out of the XML. The
            // comparison is case-sensitive, so "oauth2" takes the other branch.
            if (authOAuth)
            {
                if (!String.IsNullOrEmpty(this.ionapiJson))
                {
                    AddTextElement(lnConnectionElement, "ionapiJson", this.ionapiJson);
                }
                if (!String.IsNullOrEmpty(this.ionapiFile))
                {
                    AddTextElement(lnConnectionElement, "ionapiFile", this.ionapiFile);
                }
                if (!String.IsNullOrEmpty(this.environment))
                {
                    AddTextElement(lnConnectionElement, "environment", this.environment);
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(this.username))
                {
                    AddTextElement(lnConnectionElement, "username", this.username);
                }
                if (!String.IsNullOrEmpty(this.encryptedPassword))
                {
                    AddTextElement(lnConnectionElement, "password", this.encryptedPassword);
                }
                if (!String.IsNullOrEmpty(this.baseURL))
                {
                    AddTextElement(lnConnectionElement, "baseURL", this.baseURL);
                }
                if (!String.IsNullOrEmpty(this.environment))
                {
                    AddTextElement(lnConnectionElement, "environment", this.environment);
                }
                if (!String.IsNullOrEmpty(this.command))
                {
                    AddTextElement(lnConnectionElement, "command", this.command);
                }
            }

            // Sections are appended in a fixed order: printers, then file shares, then folders.
            // Each section is sorted by its key, so download and upload folders are interleaved by
            // name.
            foreach (XmlNode printerConfig in printerConfigurations.Values)
            {
                connectionElement.AppendChild(printerConfig);
            }

            foreach (XmlNode fileShareConfig in fileShareConfigurations.Values)
            {
                connectionElement.AppendChild(fileShareConfig);
            }

            foreach (XmlNode folderConfig in transferFolderConfigurations.Values)
            {
                connectionElement.AppendChild(folderConfig);
            }

            return connectionConfig;
        }

        /// <summary>
        /// Add a simple text contained by the specified node
        /// </summary>
        /// <param name="parent">The parent node where we need to add a text node</param>
        /// <param name="name">The name of the new child node</param>
        /// <param name="text">The text to add to the node</param>
        /// <returns>The newly created XmlElement</returns>
        private XmlElement AddTextElement(XmlNode parent, string name, string text)
        {
            XmlElement childNode = parent.OwnerDocument.CreateElement(name);
            childNode.InnerText = text;
            parent.AppendChild(childNode);
            return childNode;
        }

        /// <summary>
        /// Delete the specified node
        /// </summary>
        /// <param name="printerNode">The PrinterNode that needs to be removed</param>
        internal void DeletePrinterNode(PrinterNode printerNode)
        {
            // The key is PrinterName here, while the map keys come from the printer's path.
            string printerName = printerNode.PrinterName;
            this.printerConfigurations.Remove(printerName);
            this.Children.Remove(printerNode);
            this.SnapIn.IsModified = true;
        }

        /// <summary>
        /// Delete the specified node
        /// </summary>
        /// <param name="fileShareNode">The FileShareNode that needs to be removed</param>
        internal void DeleteFileShareNode(FileShareNode fileShareNode)
        {
            string fileSharePath = fileShareNode.FileShareName;
            this.fileShareConfigurations.Remove(fileSharePath);
            this.Children.Remove(fileShareNode);
            this.SnapIn.IsModified = true;
        }

        /// <summary>
        /// Delete the specified node
        /// </summary>
        /// <param name="folderNode">The TransferFolderNode that needs to be removed</param>
        internal void DeleteTransferFolderNode(TransferFolderNode folderNode)
        {
            string folderName = folderNode.Name;
            this.transferFolderConfigurations.Remove(folderName);
            this.Children.Remove(folderNode);
            this.SnapIn.IsModified = true;
        }

        internal bool CanRenameTransferFolderNode(string oldName, string newName)
        {
            // An empty name or a name already used by any download or upload folder is refused.
            // oldName is not checked, so renaming a folder to its own name is refused too.
            return (!String.IsNullOrEmpty(newName)) && (!transferFolderConfigurations.ContainsKey(newName));
        }

        /// <summary>
        /// Rename a TransferFolderNode with a new name. First check if the rename is possible
        /// </summary>
        /// <param name="oldName">The old name of the TransferFolderNode</param>
        /// <param name="newName">The new name</param>
        internal void DoRenameTransferFolderName(string oldName, string newName)
        {
            // Nothing happens when newName is taken or oldName is unknown. Otherwise the map key
            // and the XML name attribute are changed together.
            if (!transferFolderConfigurations.ContainsKey(newName))
            {
                XmlNode folderConfig = null;
                if (transferFolderConfigurations.TryGetValue(oldName, out folderConfig))
                {
                    transferFolderConfigurations.Remove(oldName);
                    (folderConfig as XmlElement).SetAttribute("name", newName);
                    transferFolderConfigurations.Add(newName, folderConfig);
                    SnapIn.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Apply the changes made in ConnectionFormControl
        /// </summary>
        internal void Reload(XmlNode connectionConfig)
        {
            // The new config replaces the old one before parsing. The children are refreshed from
            // the parsed maps, and listeners are notified last, so they see the final state.
            this.connectionConfig = connectionConfig;
            ParseConfig();
            this.RefreshChildNodes();
            OnModelChange();
        }

        /// <summary>
        /// Fire the ModelChange event
        /// </summary>
        private void OnModelChange()
        {
            // Does nothing when no handler is subscribed.
            if (modelChange != null)
            {
                modelChange(this, EventArgs.Empty);
            }
        }

        #region event publisher

        EventHandler modelChange;  // Event

        /// <summary>
        /// Event that fires when the model of this class changes
        /// </summary>
        public event EventHandler ModelChange  // The publication
        {
            add
            {
                EventHandler snapshot;
                EventHandler current = modelChange;
                do
                {
                    snapshot = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(snapshot, value);
                    // Lock-free add. The new delegate is combined with a snapshot of modelChange
                    // and stored only if modelChange still equals that snapshot. Otherwise another
                    // thread changed it in between, so the loop retries with the value it found.
                    // No subscription is lost without a lock.
                    current = System.Threading.Interlocked.CompareExchange(ref modelChange, combined, snapshot);
                } while (current != snapshot);
            }
            remove
            {
                EventHandler snapshot;
                EventHandler current = modelChange;
                do
                {
                    snapshot = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(snapshot, value);
                    // Same compare-and-swap retry as in add. Removing a handler that was never
                    // added leaves modelChange unchanged, and the loop ends after one pass.
                    current = System.Threading.Interlocked.CompareExchange(ref modelChange, reduced, snapshot);
                } while (current != snapshot);
            }
        }
        
        #endregion event publisher

        public bool IsBeingDeleted
        {
            get { return this.isBeingDeleted; }
            set { this.isBeingDeleted = value; }
        }
    }
}
