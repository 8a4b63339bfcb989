/*
 * Form view for a printer destination: Reload fills the status text box from the node's status
 * text, and OnShow decides when Reload runs again.
 */
using Microsoft.ManagementConsole;
using ServiceCore;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI
{
    internal class PrinterFormView : PrintDestinationFormView<Printer>
    {
        private bool firstShow = true;

        internal override void Reload()
        {
            base.Reload();
            var form = (PrinterFormControl)PrintDestinationControl;
            // Reading PrintDestinationStatus on a printer node queries the service each time, so
            // every Reload makes a fresh service call.
            form.StatusTextBox.Text = this.PrintDestinationNode.PrintDestinationStatus;
        }

        protected override void OnShow()
        {
            base.OnShow();
            // The first show skips Reload; every later show reloads so the queue status is
            // current.
            if (firstShow)
            {
                firstShow = false;
            }
            else
            {
                Reload();
            }
        }
    }
}
