/*
 * A Windows Forms user control that serves as the editing surface of a ConnectionFormView inside
 * the management console. Each edit to a text box, check box, up-down or the authentication combo
 * box is written straight into the matching property of that view, and each button click is passed
 * to one of its methods. The view reference is set only in Initialize, so Initialize must run
 * before any event handler, because every handler reads connectionFormView. The selected
 * authentication type decides which group of fields is shown.
 */
using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace Dorveren.Cloud.Printing.UI 
{
    public partial class ConnectionFormControl : UserControl, IFormViewControl  
    {
        private ConnectionFormView connectionFormView;

        public ConnectionFormControl()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            Dock = DockStyle.Fill;
            InitializeComponent();
            // The combo box ends up with exactly the items "Basic" and "OAuth2".
            // authenticationTypeChanged compares SelectedItem against these same literal strings,
            // so renaming an item here means changing it there too.
            authenticationTypeComboBox.Items.Clear();
            authenticationTypeComboBox.Items.Add("Basic");
            authenticationTypeComboBox.Items.Add("OAuth2");
        }


        #region IFormViewControl Members

        public void Initialize(FormView view)
        {
            connectionFormView = (ConnectionFormView)view;
            // Sets field visibility for whatever item is selected when the view attaches. If
            // nothing is selected, both flags come out false and both the Basic and the OAuth2
            // fields stay hidden.
            authenticationTypeChanged();
        }

        #endregion
        
         private void revertButton_Click(object sender, EventArgs e)
        {
            connectionFormView.Revert();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            connectionFormView.Save();
        }

        private void testButton_Click(object sender, EventArgs e)
        {
            connectionFormView.TestConnection();
        }

        private void baseURLTextBox_TextChanged(object sender, EventArgs e)
        {
            connectionFormView.BaseURL = baseURLTextBox.Text;
        }

        private void environmentTextBox_TextChanged(object sender, EventArgs e)
        {
            connectionFormView.Environment = environmentTextBox.Text;
        }

        private void enabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            connectionFormView.IsEnabled = enabledCheckBox.Checked;
        }

        private void commandTextBox_TextChanged(object sender, EventArgs e)
        {
            connectionFormView.Command = commandTextBox.Text;
        }

        private void usernameTextBox_TextChanged(object sender, EventArgs e)
        {
            connectionFormView.Username = usernameTextBox.Text;
        }

        private void passwordTextBox_TextChanged(object sender, EventArgs e)
        {
            connectionFormView.Password = passwordTextBox.Text;
        }

        private void allPrintersCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            connectionFormView.UseAllPrinters = allPrintersCheckBox.Checked;
        }

        private void pollingIntervalUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The designer limits the value to the range 1 to 99999, so the cast to int cannot
            // overflow.
            connectionFormView.PollingInterval = (int)pollingIntervalUpDown.Value;
        }

        private void keepOpenCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            connectionFormView.KeepOpen = keepOpenCheckBox.Checked;
        }

        private void authenticationTypeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // SelectedItem is one of the two strings added in the constructor, or null when
            // nothing is selected. Casting a null object to string gives null, not an exception.
            connectionFormView.AuthenticationType = (string)authenticationTypeComboBox.SelectedItem;
            authenticationTypeChanged();
        }

        private void authenticationTypeChanged()
        {
            // With no selection both flags are false. Exactly one of them is true when an item is
            // picked, so the two field groups are never shown together.
            bool basic = (string)authenticationTypeComboBox.SelectedItem == "Basic";
            bool oauth = (string)authenticationTypeComboBox.SelectedItem == "OAuth2";

            commandLabel.Visible = basic;
            commandTextBox.Visible = basic;
            usernameLabel.Visible = basic;
            usernameTextBox.Visible = basic;
            passwordLabel.Visible = basic;
            passwordTextBox.Visible = basic;
            baseURLLabel.Visible = basic;
            baseURLTextBox.Visible = basic;

            ionapiFileLabel.Visible = oauth;
            ionapiFileTextBox.Visible = oauth;
            browseButton.Visible = oauth;
            tenantIDLabel.Visible = oauth;
            tenantIDTextBox.Visible = oauth;
            urlLabel.Visible = oauth;
            urlTextBox.Visible = oauth;
        }

        private void uploadPrintersButton_Click(object sender, EventArgs e)
        {
            connectionFormView.UploadPrinters();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the view unchanged. This control never writes the
            // chosen path into ionapiFileTextBox itself.
            DialogResult result = openIonapiFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                connectionFormView.ValidateIonapiFile(openIonapiFileDialog.FileName);
            }
        }

    }
}
