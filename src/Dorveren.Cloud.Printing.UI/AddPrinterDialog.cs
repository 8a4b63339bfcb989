using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for adding a new printer
    /// </summary>
    public partial class AddPrinterDialog : Form
    {
        private ConnectionNode connectionNode;
        private List<string> usedNames = new List<string>();

        public AddPrinterDialog(ConnectionNode connectionNode)
        {
            this.connectionNode = connectionNode;
            InitializeComponent();
            // usedNames is filled before the worker starts, so the completion handler can filter
            // the configured printers out of the fetched list.
            FillUsedNames();
            // Fetching the printers runs off the UI thread, so the dialog shows and accepts typed
            // input while the list loads.
            printersRetriever.RunWorkerAsync();
        }

        /// <summary>
        /// Fills the <code>usedNames</code> collection with the names of the printers that have been already created.
        /// </summary>
        private void FillUsedNames()
        {
            // get names of printers already created
            foreach (Microsoft.ManagementConsole.ScopeNode node in connectionNode.Children)
            {
                if (node is PrinterNode)
                {
                    usedNames.Add((node as PrinterNode).PrintDestinationName);
                }
            }
        }

        /// <summary>
        /// Handles the <code>TextChanged</code> event of the uncPathComboBox control.
        /// </summary>
        private void uncPathComboBox_TextChanged(object sender, EventArgs e)
        {
            bool okEnabled = false;
            // checks whether this is a server or share name
            if (!uncPathComboBox.Text.EndsWith(@"\"))
            {
                try
                {
                    Uri uri = new Uri(uncPathComboBox.Text);
                    // Segments of length 2 means a server plus a single share, e.g.
                    // \\server\printer; a bare server or a deeper path leaves OK disabled.
                    if (uri.IsUnc && uri.Segments.Length == 2)
                    {
                        // The match against configured names is exact and case-sensitive, so the
                        // same path in a different case is not caught.
                        okEnabled = !usedNames.Contains(uncPathComboBox.Text);
                    }
                }
                catch
                {
                }
            }
            // Any text Uri cannot parse falls through the empty catch and leaves OK disabled.
            okButton.Enabled = okEnabled;
        }

        /// <summary>
        /// Handles the <code>DoWork</code> event of the printersRetriever <code>BackgroundWorker</code> control.
        /// </summary>
        private void printersRetriever_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = connectionNode.GetAvailablePrinters();
        }

        /// <summary>
        /// Handles the <code>RunWorkerCompleted</code> event of the printersRetriever control.
        /// </summary>
        private void printersRetriever_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker may finish after the dialog has closed, so the combobox must not be
            // touched once disposed.
            if (uncPathComboBox.IsDisposed) { return; }
            // The cast yields null when the worker failed or returned another type; the insert
            // step then leaves the list unchanged.
            List<string> availablePrinters = e.Result as List<string>;
            InsertPrintersInCombobox(availablePrinters);
        }

        /// <summary>
        /// It removes the already configured printers from the list of available printers, and then fills the combobox with this list.
        /// </summary>
        /// <param name="availablePrinters"></param>
        private void InsertPrintersInCombobox(List<string> availablePrinters)
        {
            if (availablePrinters != null && availablePrinters.Count > 0)
            {
                // remove printers already in the configuration
                foreach (string usedName in usedNames)
                {
                    availablePrinters.Remove(usedName);
                }

                // Rebuilding Items can reset the edit text, so the typed text is saved and put
                // back with the caret at its end.
                string currentPrinter = uncPathComboBox.Text;
                uncPathComboBox.Items.Clear();
                uncPathComboBox.Items.AddRange(availablePrinters.ToArray());
                uncPathComboBox.SelectedIndex = -1;
                uncPathComboBox.Text = currentPrinter;
                uncPathComboBox.Select(currentPrinter.Length, 0);
            }
        }
    }
}
