using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for adding a new file share
    /// </summary>
    public partial class AddFileShareDialog : Form
    {
        private List<string> usedNames = new List<string>();

        public AddFileShareDialog(ConnectionNode connectionNode)
        {
            InitializeComponent();
            // get paths of file shares already created
            foreach (Microsoft.ManagementConsole.ScopeNode node in connectionNode.Children)
            {
                if (node is FileShareNode)
                {
                    usedNames.Add((node as FileShareNode).FileShareName);
                }
            }
        }

        /// <summary>
        /// Handles the <code>TextChanged</code> event of the uncPathText control.
        /// </summary>
        private void uncPathText_TextChanged(object sender, EventArgs e)
        {
            // A share path is an absolute file path (\\server\share, or a local folder) below a
            // server or root, not configured yet; the match is exact and case-sensitive.
            Uri uri;
            okButton.Enabled = Uri.TryCreate(uncPathText.Text, UriKind.Absolute, out uri) && uri.IsFile
                && uri.Segments.Length > 1 && !usedNames.Contains(uncPathText.Text);
        }
    }
}
