/*
 * Presents a printer destination in the console. Its status is queried through a QueryClient on
 * every read, and Initialize adds the printer settings form as the default view. Deleting marks
 * the node and hands the removal to the parent connection node.
 */
using System.ComponentModel.Design;
using System.Printing;
using System.Windows.Forms;
using System.Xml;
using Dorveren.Cloud.Printing.UI.Properties;
using Microsoft.ManagementConsole;
using ServiceCore;

namespace Dorveren.Cloud.Printing.UI
{
    internal class PrinterNode : PrintDestinationNode<Printer>
    {
        #region Accessors
        public string PrinterName
        {
            get
            {
                return PrintDestinationName;
            }
        }

        /// <summary>
        /// Each read opens a client and asks for the queue status by UNC path. None maps to a
        /// resource string and other values use the enum name. Any exception aborts the channel if
        /// a client was created and returns the unknown-status text.
        /// </summary>
        public override string PrintDestinationStatus
        {
            get
            {
                QueryClient client = null;
                try
                {
                    client = new QueryClient();
                    var queueStatus = client.GetPrinterStatus(PrintDestination.UNCPath);
                    client.Close();
                    if (queueStatus == PrintQueueStatus.None)
                    {
                        return Resources.PrintQueueStatus_None;
                    }
                    return queueStatus.ToString();
                }
                catch
                {
                    if (client != null)
                    {
                        client.AbortChannel();
                    }
                }
                return Resources.PrintQueueStatus_Unknown;
            }
        }
        #endregion

        /// <summary>
        /// Sets the icon, then adds a form view that pairs PrinterFormView with PrinterFormControl
        /// as the default view.
        /// </summary>
        public override void Initialize(XmlNode printerConfig)
        {
            base.Initialize(printerConfig);
            ImageIndex = 2;
            SelectedImageIndex = ImageIndex;

            // add a view to this scope pane work with it
            var printerFormView = new FormViewDescription();
            printerFormView.DisplayName = "Printer Settings";
            printerFormView.ViewType = typeof(PrinterFormView);
            printerFormView.ControlType = typeof(PrinterFormControl);
            ViewDescriptions.Add(printerFormView);
            ViewDescriptions.DefaultIndex = 0;
        }

        protected override void OnDelete(SyncStatus status)
        {
            IsBeingDeleted = true;
            // Send the request to the parent node to delete me!
            ((ConnectionNode)Parent).DeletePrinterNode(this);
        }
    }
}
