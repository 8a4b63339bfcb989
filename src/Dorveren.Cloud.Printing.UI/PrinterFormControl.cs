/*
 * Shows a printer destination in an MMC form view, with read-only name and status boxes, a refresh
 * button and an enabled checkbox. MMC passes in the owning PrinterFormView through Initialize.
 * Refresh asks that view to reload from the node. Toggling the checkbox sets the node's enabled
 * flag, which edits its XML. Public properties expose the boxes and checkbox so the generic view
 * can fill them.
 */
namespace Dorveren.Cloud.Printing.UI {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Microsoft.ManagementConsole;

    using Properties;

    public class PrinterFormControl : UserControl, IFormViewControl, IPrintDestinationControl<Printer> {

        private PrinterFormView printerFormView;

        private IContainer components;
        private Label nameLabel;
        private Label statusLabel;
        internal TextBox nameTextBox;
        internal TextBox statusTextBox;
        private Button refreshButton;
        internal CheckBox enabledCheckBox;

        public PrinterFormControl() {
            this.Dock = DockStyle.Fill;
            InitializeComponent();
        }

        private void refreshButton_Click(object sender, EventArgs e) {
            
            // Reload re-reads the node's current values. It does not reparse any configuration.
            this.printerFormView.Reload();
        }

        #region IFormViewControl Members

        public void Initialize(FormView view) {
            // Until this runs, printerFormView is null, so both event handlers depend on MMC
            // calling Initialize first.
            this.printerFormView = (PrinterFormView)view;
        }

        #endregion

        private void enabledCheckBox_CheckedChanged(object sender, EventArgs e) {
            // This also runs when the view's Reload changes Checked, writing the value back to the
            // node and refreshing its DisplayName.
            this.printerFormView.SetPrintDestinationEnabled(this.enabledCheckBox.Checked);
        }

        public CheckBox EnabledCheckBox {
            get { return this.enabledCheckBox; }
            set { this.enabledCheckBox = value; }
        }

        public TextBox NameTextBox {
            get { return this.nameTextBox; }
            set { this.nameTextBox = value; }
        }

        public TextBox StatusTextBox {
            get { return this.statusTextBox; }
            set { this.statusTextBox = value; }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrinterFormControl));
            this.nameLabel = new Label();
            this.statusLabel = new Label();
            this.nameTextBox = new TextBox();
            this.statusTextBox = new TextBox();
            this.refreshButton = new Button();
            this.enabledCheckBox = new CheckBox();
            this.SuspendLayout();
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "statusLabel");
            this.statusLabel.Name = "statusLabel";
            // 
            // nameTextBox
            // 
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.ReadOnly = true;
            this.nameTextBox.TabStop = false;
            // 
            // statusTextBox
            // 
            resources.ApplyResources(this.statusTextBox, "statusTextBox");
            this.statusTextBox.Name = "statusTextBox";
            this.statusTextBox.ReadOnly = true;
            this.statusTextBox.TabStop = false;
            // 
            // refreshButton
            // 
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new EventHandler(this.refreshButton_Click);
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
            // PrinterFormControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.enabledCheckBox);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.statusTextBox);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.nameLabel);
            this.Name = "PrinterFormControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
