/*
 * Backs an MMC form for one connection node. Its properties wrap the node's values, storing empty
 * strings as null and reading null back as defaults, and UpdateUI pushes those values into the
 * form control's widgets. OnInitialize binds the node and the control, parses the stored ionapi
 * JSON into two cached fields, then fills the form; the node's ModelChange events refresh it
 * again. Testing and uploading build an LNConnectionData snapshot, call a QueryClient and report
 * the outcome in a message box.
 */
using Adapter4Erp.impl.util.encryption;
using Microsoft.ManagementConsole;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    class ConnectionFormView : CloudPrintingFormView
    {
        /// <summary>
        /// Both fields are cast from ScopeNode and Control in OnInitialize. Every property reads
        /// through connectionNode, so none of them may be used before that.
        /// </summary>
        private ConnectionFormControl connectionControl;
        private ConnectionNode connectionNode;

        /// <summary>
        /// These hold the values of the "iu" and "ti" keys from the last JSON parsed. They live
        /// only in this view and only ParseIonapiJson writes them, so each is null when its key is
        /// missing or not a string.
        /// </summary>
        private string baseUrlInJson;
        private string tenantInJson;

        /// <summary>
        /// A null node value reads as "Basic", and the setter stores an empty string as null, so
        /// setting "" also gives "Basic". Unlike the other setters it refreshes the form, because
        /// the type decides which boxes UpdateUI fills.
        /// </summary>
        public string AuthenticationType
        {
            get { return (connectionNode.AuthenticationType == null) ? ("Basic") : connectionNode.AuthenticationType; }
            set
            {
                connectionNode.AuthenticationType = String.IsNullOrEmpty(value) ? null : value;
                UpdateUI();
            }
        }

        /// <summary>
        /// Empty input is stored as null and null reads back as an empty string, so the node never
        /// holds an empty string for these text values.
        /// </summary>
        public string BaseURL
        {
            get { return (connectionNode.BaseURL == null) ? (string.Empty) : connectionNode.BaseURL; }
            set { connectionNode.BaseURL = String.IsNullOrEmpty(value) ? null : value; }
        }

        public string Environment
        {
            get { return (connectionNode.Environment == null) ? (string.Empty) : connectionNode.Environment; }
            set { connectionNode.Environment = String.IsNullOrEmpty(value) ? null : value; }
        }

        public string Command
        {
            get { return (connectionNode.Command == null) ? (string.Empty) : connectionNode.Command; }
            set { connectionNode.Command = String.IsNullOrEmpty(value) ? null : value; }
        }

        public string Username
        {
            get { return (connectionNode.Username == null) ? (string.Empty) : connectionNode.Username; }
            set { connectionNode.Username = String.IsNullOrEmpty(value) ? null : value; }
        }

        public string Password
        {
            get { return (connectionNode.Password == null) ? (string.Empty) : connectionNode.Password; }
            set { connectionNode.Password = String.IsNullOrEmpty(value) ? null : value; }
        }

        public bool IsEnabled
        {
            get { return connectionNode.IsEnabled; }
            set { connectionNode.IsEnabled = value; }
        }

        /// <summary>
        /// Only ValidateIonapiFile sets this, and only after the new file text has parsed.
        /// </summary>
        public string IonapiJson
        {
            get { return connectionNode.IonapiJson; }
            private set { connectionNode.IonapiJson = value; }
        }

        public string IonapiFile
        {
            get { return connectionNode.IonapiFile; }
            set { connectionNode.IonapiFile = value; }
        }

        public bool UseAllPrinters
        {
            get { return connectionNode.UseAllPrinters; }
            set { connectionNode.UseAllPrinters = value; }
        }

        public int PollingInterval
        {
            get { return connectionNode.PollingInterval; }
            set { connectionNode.PollingInterval = value; }
        }

        public bool KeepOpen
        {
            get { return connectionNode.KeepOpen; }
            set { connectionNode.KeepOpen = value; }
        }

        protected override void OnInitialize(AsyncStatus status)
        {
            base.OnInitialize(status);

            // These casts throw if the view is attached to a node or control of another type.
            this.connectionNode = (ConnectionNode)ScopeNode;
            this.connectionControl = (ConnectionFormControl)Control;

            this.connectionNode.ModelChange += new EventHandler(HandleModelChange);

            // Parsing must come before UpdateUI, which reads the cached URL and tenant for
            // non-Basic types.
            ParseIonapiJson(IonapiJson);
            UpdateUI();
        }

        protected override void OnShutdown(SyncStatus status)
        {
            base.OnShutdown(status);

            // Delegates with the same target and method compare equal, so this removes the handler
            // added in OnInitialize.
            this.connectionNode.ModelChange -= new EventHandler(HandleModelChange);
        }

        private void HandleModelChange(object sender, EventArgs args)
        {
            UpdateUI();
        }

        /// <summary>
        /// Only the boxes of the current type are written; the boxes of the other type keep their
        /// old text. NumericUpDown.Value throws if PollingInterval lies outside the control's
        /// Minimum and Maximum.
        /// </summary>
        private void UpdateUI()
        {
            this.connectionControl.authenticationTypeComboBox.SelectedItem = AuthenticationType;
            this.connectionControl.enabledCheckBox.Checked = IsEnabled;
            this.connectionControl.allPrintersCheckBox.Checked = UseAllPrinters;
            this.connectionControl.pollingIntervalUpDown.Value = PollingInterval;
            this.connectionControl.keepOpenCheckBox.Checked = KeepOpen;

            if (AuthenticationType == "Basic")
            {
                this.connectionControl.baseURLTextBox.Text = BaseURL;
                this.connectionControl.environmentTextBox.Enabled = true;
                this.connectionControl.environmentTextBox.Text = Environment;
                this.connectionControl.commandTextBox.Text = Command;
                this.connectionControl.usernameTextBox.Text = Username;
                this.connectionControl.passwordTextBox.Text = Password;
            }
            else
            {
                this.connectionControl.ionapiFileTextBox.Text = IonapiFile;
                this.connectionControl.urlTextBox.Text = (String.IsNullOrEmpty(baseUrlInJson)) ? string.Empty : baseUrlInJson;
                this.connectionControl.tenantIDTextBox.Text = (String.IsNullOrEmpty(tenantInJson)) ? string.Empty : tenantInJson;
                // This must follow the tenant box assignment, because the enabling check reads the
                // box text rather than the cached field.
                UpdateEnvironmentEnabling();
            }
        }

        /// <summary>
        /// With no tenant, or the tenant "dorveren" in any case, the environment stays editable; any
        /// other tenant blanks and locks it.
        /// </summary>
        private void UpdateEnvironmentEnabling()
        {
            string tenantId = this.connectionControl.tenantIDTextBox.Text;
            if (String.IsNullOrEmpty(tenantId) || tenantId.Equals("dorveren", StringComparison.InvariantCultureIgnoreCase))
            {
                this.connectionControl.environmentTextBox.Enabled = true;
                this.connectionControl.environmentTextBox.Text = Environment;
            }
            else
            {
                // Only the box is blanked. The node's Environment value is kept, so clearing the
                // tenant shows that value again.
                this.connectionControl.environmentTextBox.Enabled = false;
                this.connectionControl.environmentTextBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// The parent does the saving, and it is cast to CloudPrintingRootNode, so this view writes
        /// nothing itself.
        /// </summary>
        internal void Save()
        {
            ((CloudPrintingRootNode)this.connectionNode.Parent).Save();
        }

        /// <summary>
        /// The steps run in this order: reload from XML, reparse the reloaded JSON, then refresh.
        /// That way the cached URL and tenant match the reverted node before they are shown.
        /// Finally the snap-in is marked unmodified.
        /// </summary>
        internal void Revert()
        {
            this.connectionNode.ReadPropertiesFromXml();
            ParseIonapiJson(IonapiJson);
            UpdateUI();

            base.SnapIn.IsModified = false;
        }

        internal void TestConnection()
        {
            // The button stays disabled while the blocking call runs and is enabled again after
            // the message box closes.
            this.connectionControl.testButton.Enabled = false;

            QueryClient client = null;
            String testResult = null;
            try
            {
                client = new QueryClient();
                LNConnectionData connData = GetConnectionData();
                // A null result means success; any other string is the failure text filled into
                // the failure message.
                testResult = client.TestConnection(connData);
                // If Close throws, the catch aborts the channel and reports the connection error,
                // even though the test itself returned.
                client.Close();
            }
            catch
            {
                // Any exception, including one from GetConnectionData, is reported as the same
                // resource message, and its details are not shown.
                if (client != null)
                {
                    client.AbortChannel();
                }
                // This will occur, if the user has not selected a valid connection to 
                // the remote Cloud Printing machine
                testResult = Dorveren.Cloud.Printing.UI.Properties.Resources.Error_CannotConnectToService;
            }

            // For example, a failure text "timeout" is inserted into the TestResult_failure
            // format. A null result selects the success text and the Information icon.
            String testResultStr = (testResult == null) 
                ? Dorveren.Cloud.Printing.UI.Properties.Resources.TestResult_success
                : String.Format(Dorveren.Cloud.Printing.UI.Properties.Resources.TestResult_failure, testResult);

            String testResultTitle = Dorveren.Cloud.Printing.UI.Properties.Resources.TestResult_title;
            MessageBoxIcon messageIcon = (testResult == null) ? MessageBoxIcon.Information : MessageBoxIcon.Error;
            MessageBox.Show(testResultStr, testResultTitle, MessageBoxButtons.OK, messageIcon);

            this.connectionControl.testButton.Enabled = true;
        }

        internal void UploadPrinters()
        {
            this.connectionControl.uploadPrintersButton.Enabled = false;

            String message = null;
            MessageBoxIcon messageIcon = MessageBoxIcon.Information;
            QueryClient client = null;

            try
            {
                client = new QueryClient();
                LNConnectionData connData = GetConnectionData();
                // The service fills message by reference. On success that text is shown as it is,
                // with the Information icon.
                client.UploadPrinters(connData, ref message);
                messageIcon = MessageBoxIcon.Information;
                client.Close();
            }
            catch (Exception ex)
            {
                if (client != null)
                {
                    client.AbortChannel();
                }
                // This will occur, if the user has not selected a valid connection to 
                // the remote Cloud Printing machine
                message = String.Format(Dorveren.Cloud.Printing.UI.Properties.Resources.Error_CannotUploadPrinters, ex.Message);
                // The exception's text has already been placed into the Error_CannotUploadPrinters
                // format above, and the dialog then uses the Error icon.
                messageIcon = MessageBoxIcon.Error;
            }

            String messageTitle = Dorveren.Cloud.Printing.UI.Properties.Resources.UploadPrinters_title;
            MessageBox.Show(message, messageTitle, MessageBoxButtons.OK, messageIcon);

            this.connectionControl.uploadPrintersButton.Enabled = true;
        }

        /// <summary>
        /// Builds a snapshot from the current property values, so empty node values become empty
        /// strings and a missing type becomes "Basic". Both the Basic fields and the OAuth JSON are
        /// sent whatever the type. The password is passed only in the form returned by
        /// PasswordEncryption.getEncryptionPassword.
        /// </summary>
        private LNConnectionData GetConnectionData()
        {
            LNConnectionData connData = new LNConnectionData();
            connData.AuthenticationType = AuthenticationType;
            connData.BaseURL = BaseURL;
            connData.Environment = Environment;
            connData.Username = Username;
            connData.EncryptedPassword = PasswordEncryption.getEncryptionPassword(Password);
            connData.Command = Command;

            // Parameters for OAuth authentication
            connData.IonapiJson = IonapiJson;
            // Name of the connection required for OAuth authentication
            connData.ConnectionName = connectionNode.Name;

            return connData;
        }

        /// <summary>
        /// A file that cannot be read leaves the stored path, the JSON and the form untouched,
        /// because ReadAllText throws before any parse. When a parse fails, the cached fields are
        /// restored from the stored JSON but the form is not refreshed.
        /// </summary>
        internal void ValidateIonapiFile(string fileName)
        {
            try
            {
                string fileContents = File.ReadAllText(fileName);
                if (ParseIonapiJson(fileContents))
                {
                    // Loaded file is valid i.e. Required fields present
                    // Hence, update relevant config parameters and update the UI
                    this.IonapiFile = fileName;
                    this.IonapiJson = fileContents;
                    UpdateUI();
                }
                else
                {
                    // The failed parse cleared the fields parsed from the stored JSON
                    ParseIonapiJson(IonapiJson);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For null or empty input it returns false without touching the cached fields. Otherwise
        /// it clears both fields, deserializes the text into a dictionary and reads "iu" and "ti".
        /// It returns true whenever deserialization succeeds, even if a key is missing, and returns
        /// false with both fields left empty when deserialization throws. For example, {"ti":"t1"}
        /// returns true with tenant "t1" and URL null.
        /// </summary>
        private bool ParseIonapiJson(string jsonString)
        {
            if(!String.IsNullOrEmpty(jsonString))
            {
                try
                {
                    baseUrlInJson = string.Empty;
                    tenantInJson = string.Empty;
                    JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                    IDictionary<string, object> dictionary = javaScriptSerializer.Deserialize<Dictionary<string, object>>(jsonString);
                    object value = null;
                    dictionary.TryGetValue("iu", out value);
                    baseUrlInJson = value as String;
                    value = null;
                    dictionary.TryGetValue("ti", out value);
                    tenantInJson = value as String;
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }
    }
}
