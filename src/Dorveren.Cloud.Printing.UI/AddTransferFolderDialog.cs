using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for naming a new download or upload folder; the derived dialog's own resources give
    ///	its title and intro text
    /// </summary>
    public partial class AddTransferFolderDialog : Form
    {
        private List<string> existingNames;

        public AddTransferFolderDialog(List<string> existingNames)
        {
            this.existingNames = existingNames;
            InitializeComponent();
            ComponentResourceManager texts = new ComponentResourceManager(GetType());
            texts.ApplyResources(this, "$this");
            texts.ApplyResources(this.introLabel, "introLabel");
        }

        /// <summary>
        /// Handles the <code>TextChanged</code> event of the nameTextBox control.
        /// </summary>
        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Names are unique across download and upload folders; the match is case-sensitive.
            okButton.Enabled = nameTextBox.Text.Length > 0 && !existingNames.Contains(nameTextBox.Text);
        }
    }
}
