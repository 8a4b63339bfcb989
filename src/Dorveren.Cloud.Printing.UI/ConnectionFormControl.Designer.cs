namespace Dorveren.Cloud.Printing.UI {
    
    
    public partial class ConnectionFormControl {
        
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionFormControl));
            this.baseURLLabel = new System.Windows.Forms.Label();
            this.baseURLTextBox = new System.Windows.Forms.TextBox();
            this.environmentLabel = new System.Windows.Forms.Label();
            this.environmentTextBox = new System.Windows.Forms.TextBox();
            this.commandLabel = new System.Windows.Forms.Label();
            this.commandTextBox = new System.Windows.Forms.TextBox();
            this.usernameLabel = new System.Windows.Forms.Label();
            this.usernameTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.enabledCheckBox = new System.Windows.Forms.CheckBox();
            this.tenantIDLabel = new System.Windows.Forms.Label();
            this.tenantIDTextBox = new System.Windows.Forms.TextBox();
            this.allPrintersCheckBox = new System.Windows.Forms.CheckBox();
            this.pollingIntervalLabel = new System.Windows.Forms.Label();
            this.pollingIntervalUpDown = new System.Windows.Forms.NumericUpDown();
            this.secondsLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.urlTextBox = new System.Windows.Forms.TextBox();
            this.ionapiFileLabel = new System.Windows.Forms.Label();
            this.ionapiFileTextBox = new System.Windows.Forms.TextBox();
            this.authenticationTypeLabel = new System.Windows.Forms.Label();
            this.authenticationTypeComboBox = new System.Windows.Forms.ComboBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.urlLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uploadPrintersButton = new System.Windows.Forms.Button();
            this.testButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.revertButton = new System.Windows.Forms.Button();
            this.keepOpenCheckBox = new System.Windows.Forms.CheckBox();
            this.openIonapiFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.connectionFormToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pollingIntervalUpDown)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // baseURLLabel
            // 
            resources.ApplyResources(this.baseURLLabel, "baseURLLabel");
            this.baseURLLabel.Name = "baseURLLabel";
            // 
            // baseURLTextBox
            // 
            resources.ApplyResources(this.baseURLTextBox, "baseURLTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.baseURLTextBox, 3);
            this.baseURLTextBox.Name = "baseURLTextBox";
            this.baseURLTextBox.TextChanged += new System.EventHandler(this.baseURLTextBox_TextChanged);
            // 
            // environmentLabel
            // 
            resources.ApplyResources(this.environmentLabel, "environmentLabel");
            this.environmentLabel.Name = "environmentLabel";
            // 
            // environmentTextBox
            // 
            resources.ApplyResources(this.environmentTextBox, "environmentTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.environmentTextBox, 3);
            this.environmentTextBox.Name = "environmentTextBox";
            this.environmentTextBox.TextChanged += new System.EventHandler(this.environmentTextBox_TextChanged);
            // 
            // commandLabel
            // 
            resources.ApplyResources(this.commandLabel, "commandLabel");
            this.commandLabel.Name = "commandLabel";
            // 
            // commandTextBox
            // 
            resources.ApplyResources(this.commandTextBox, "commandTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.commandTextBox, 3);
            this.commandTextBox.Name = "commandTextBox";
            this.commandTextBox.TextChanged += new System.EventHandler(this.commandTextBox_TextChanged);
            // 
            // usernameLabel
            // 
            resources.ApplyResources(this.usernameLabel, "usernameLabel");
            this.usernameLabel.Name = "usernameLabel";
            // 
            // usernameTextBox
            // 
            resources.ApplyResources(this.usernameTextBox, "usernameTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.usernameTextBox, 3);
            this.usernameTextBox.Name = "usernameTextBox";
            this.usernameTextBox.TextChanged += new System.EventHandler(this.usernameTextBox_TextChanged);
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.passwordTextBox, 3);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // enabledCheckBox
            // 
            resources.ApplyResources(this.enabledCheckBox, "enabledCheckBox");
            this.tableLayoutPanel1.SetColumnSpan(this.enabledCheckBox, 3);
            this.enabledCheckBox.Name = "enabledCheckBox";
            this.enabledCheckBox.UseVisualStyleBackColor = true;
            this.enabledCheckBox.CheckedChanged += new System.EventHandler(this.enabledCheckBox_CheckedChanged);
            // 
            // tenantIDLabel
            // 
            resources.ApplyResources(this.tenantIDLabel, "tenantIDLabel");
            this.tenantIDLabel.Name = "tenantIDLabel";
            // 
            // tenantIDTextBox
            // 
            resources.ApplyResources(this.tenantIDTextBox, "tenantIDTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.tenantIDTextBox, 3);
            this.tenantIDTextBox.Name = "tenantIDTextBox";
            this.tenantIDTextBox.ReadOnly = true;
            // 
            // allPrintersCheckBox
            // 
            resources.ApplyResources(this.allPrintersCheckBox, "allPrintersCheckBox");
            this.tableLayoutPanel1.SetColumnSpan(this.allPrintersCheckBox, 3);
            this.allPrintersCheckBox.Name = "allPrintersCheckBox";
            this.allPrintersCheckBox.UseVisualStyleBackColor = true;
            this.allPrintersCheckBox.CheckedChanged += new System.EventHandler(this.allPrintersCheckBox_CheckedChanged);
            // 
            // pollingIntervalLabel
            // 
            resources.ApplyResources(this.pollingIntervalLabel, "pollingIntervalLabel");
            this.pollingIntervalLabel.Name = "pollingIntervalLabel";
            // 
            // pollingIntervalUpDown
            // 
            resources.ApplyResources(this.pollingIntervalUpDown, "pollingIntervalUpDown");
            this.pollingIntervalUpDown.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.pollingIntervalUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.pollingIntervalUpDown.Name = "pollingIntervalUpDown";
            this.pollingIntervalUpDown.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.pollingIntervalUpDown.ValueChanged += new System.EventHandler(this.pollingIntervalUpDown_ValueChanged);
            // 
            // secondsLabel
            // 
            resources.ApplyResources(this.secondsLabel, "secondsLabel");
            this.tableLayoutPanel1.SetColumnSpan(this.secondsLabel, 2);
            this.secondsLabel.Name = "secondsLabel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.urlTextBox, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.enabledCheckBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pollingIntervalUpDown, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.passwordLabel, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.pollingIntervalLabel, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.usernameTextBox, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.usernameLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.commandTextBox, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.tenantIDLabel, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.environmentLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.commandLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.environmentTextBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.ionapiFileLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.ionapiFileTextBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.secondsLabel, 2, 10);
            this.tableLayoutPanel1.Controls.Add(this.passwordTextBox, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.tenantIDTextBox, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.baseURLLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.baseURLTextBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.authenticationTypeLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.authenticationTypeComboBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.browseButton, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.urlLabel, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 13);
            this.tableLayoutPanel1.Controls.Add(this.allPrintersCheckBox, 0, 12);
            this.tableLayoutPanel1.Controls.Add(this.keepOpenCheckBox, 0, 11);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // urlTextBox
            // 
            resources.ApplyResources(this.urlTextBox, "urlTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.urlTextBox, 3);
            this.urlTextBox.Name = "urlTextBox";
            this.urlTextBox.ReadOnly = true;
            // 
            // ionapiFileLabel
            // 
            resources.ApplyResources(this.ionapiFileLabel, "ionapiFileLabel");
            this.ionapiFileLabel.Name = "ionapiFileLabel";
            // 
            // ionapiFileTextBox
            // 
            resources.ApplyResources(this.ionapiFileTextBox, "ionapiFileTextBox");
            this.tableLayoutPanel1.SetColumnSpan(this.ionapiFileTextBox, 2);
            this.ionapiFileTextBox.Name = "ionapiFileTextBox";
            this.ionapiFileTextBox.ReadOnly = true;
            // 
            // authenticationTypeLabel
            // 
            resources.ApplyResources(this.authenticationTypeLabel, "authenticationTypeLabel");
            this.authenticationTypeLabel.Name = "authenticationTypeLabel";
            // 
            // authenticationTypeComboBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.authenticationTypeComboBox, 3);
            this.authenticationTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authenticationTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.authenticationTypeComboBox, "authenticationTypeComboBox");
            this.authenticationTypeComboBox.Name = "authenticationTypeComboBox";
            this.authenticationTypeComboBox.SelectedValueChanged += new System.EventHandler(this.authenticationTypeComboBox_SelectedValueChanged);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // urlLabel
            // 
            resources.ApplyResources(this.urlLabel, "urlLabel");
            this.urlLabel.Name = "urlLabel";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 4);
            this.panel1.Controls.Add(this.uploadPrintersButton);
            this.panel1.Controls.Add(this.testButton);
            this.panel1.Controls.Add(this.saveButton);
            this.panel1.Controls.Add(this.revertButton);
            this.panel1.Name = "panel1";
            // 
            // uploadPrintersButton
            // 
            resources.ApplyResources(this.uploadPrintersButton, "uploadPrintersButton");
            this.uploadPrintersButton.Name = "uploadPrintersButton";
            this.uploadPrintersButton.UseVisualStyleBackColor = true;
            this.uploadPrintersButton.Click += new System.EventHandler(this.uploadPrintersButton_Click);
            // 
            // testButton
            // 
            resources.ApplyResources(this.testButton, "testButton");
            this.testButton.Name = "testButton";
            this.testButton.UseVisualStyleBackColor = true;
            this.testButton.Click += new System.EventHandler(this.testButton_Click);
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // revertButton
            // 
            resources.ApplyResources(this.revertButton, "revertButton");
            this.revertButton.Name = "revertButton";
            this.revertButton.UseVisualStyleBackColor = true;
            this.revertButton.Click += new System.EventHandler(this.revertButton_Click);
            // 
            // keepOpenCheckBox
            // 
            resources.ApplyResources(this.keepOpenCheckBox, "keepOpenCheckBox");
            this.tableLayoutPanel1.SetColumnSpan(this.keepOpenCheckBox, 3);
            this.keepOpenCheckBox.Name = "keepOpenCheckBox";
            this.connectionFormToolTip.SetToolTip(this.keepOpenCheckBox, resources.GetString("keepOpenCheckBox.ToolTip"));
            this.keepOpenCheckBox.UseVisualStyleBackColor = true;
            this.keepOpenCheckBox.CheckedChanged += new System.EventHandler(this.keepOpenCheckBox_CheckedChanged);
            // 
            // openIonapiFileDialog
            // 
            resources.ApplyResources(this.openIonapiFileDialog, "openIonapiFileDialog");
            // 
            // connectionFormToolTip
            // 
            this.connectionFormToolTip.Tag = "";
            // 
            // ConnectionFormControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(378, 260);
            this.Name = "ConnectionFormControl";
            ((System.ComponentModel.ISupportInitialize)(this.pollingIntervalUpDown)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #endregion
        
        private System.Windows.Forms.Label baseURLLabel;
        private System.Windows.Forms.Label environmentLabel;
        private System.Windows.Forms.Label commandLabel;
        private System.Windows.Forms.Label usernameLabel;
        private System.Windows.Forms.Label passwordLabel;
        internal System.Windows.Forms.TextBox baseURLTextBox;
        internal System.Windows.Forms.TextBox environmentTextBox;
        internal System.Windows.Forms.TextBox commandTextBox;
        internal System.Windows.Forms.TextBox usernameTextBox;
        internal System.Windows.Forms.TextBox passwordTextBox;
        internal System.Windows.Forms.CheckBox enabledCheckBox;
        private System.Windows.Forms.Label tenantIDLabel;
        internal System.Windows.Forms.TextBox tenantIDTextBox;
        internal System.Windows.Forms.CheckBox allPrintersCheckBox;
        private System.Windows.Forms.Label pollingIntervalLabel;
        internal System.Windows.Forms.NumericUpDown pollingIntervalUpDown;
        private System.Windows.Forms.Label secondsLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label authenticationTypeLabel;
        private System.Windows.Forms.Label ionapiFileLabel;
        internal System.Windows.Forms.TextBox ionapiFileTextBox;
        internal System.Windows.Forms.ComboBox authenticationTypeComboBox;
        private System.Windows.Forms.Panel panel1;
        internal System.Windows.Forms.Button uploadPrintersButton;
        internal System.Windows.Forms.Button testButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button revertButton;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.OpenFileDialog openIonapiFileDialog;
        internal System.Windows.Forms.TextBox urlTextBox;
        private System.Windows.Forms.Label urlLabel;
        private System.Windows.Forms.ToolTip connectionFormToolTip;
        internal System.Windows.Forms.CheckBox keepOpenCheckBox;
    }
}
