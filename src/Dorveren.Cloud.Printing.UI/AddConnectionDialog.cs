using System;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for creating a new connection
    /// </summary>
    public partial class AddConnectionDialog : Form
    {
        public AddConnectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the <code>TextChanged</code> event of the ConnectionIDTextBox control.
        /// </summary>
        private void ConnectionIDTextBox_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty text enables OK, including whitespace only.
            okButton.Enabled = ConnectionIDTextBox.Text.Length > 0;
        }
    }
}
