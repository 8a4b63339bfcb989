/*
 * Binds an MMC form view to a print destination scope node and keeps the control's name box and
 * enabled checkbox in step with the node. OnInitialize casts the scope node and the control,
 * subscribes to the node's ModelChange, then fills the control. OnShutdown unsubscribes. Checkbox
 * edits on the control flow back to the node through SetPrintDestinationEnabled.
 */
namespace Dorveren.Cloud.Printing.UI {
    using System;
    using System.Windows.Forms;

    using Microsoft.ManagementConsole;

    internal abstract class PrintDestinationFormView<T> : CloudPrintingFormView where T : PrintDestination, new() {

        public PrintDestinationNode<T> PrintDestinationNode { get; private set; }
        public IPrintDestinationControl<T> PrintDestinationControl { get; private set; }

        protected override void OnInitialize(AsyncStatus status) {
            base.OnInitialize(status);

            // These casts throw InvalidCastException if the view is attached to another node type
            // or control type.
            this.PrintDestinationNode = (PrintDestinationNode<T>)base.ScopeNode;
            this.PrintDestinationControl = (IPrintDestinationControl<T>)base.Control;

            // Subscribing means every node Reload redraws this view. Removing the handler in
            // OnShutdown keeps the node from holding a closed view.
            this.PrintDestinationNode.ModelChange += this.HandleModelChange;

            this.Reload();
        }

        protected override void OnShutdown(SyncStatus status) {
            base.OnShutdown(status);
            this.PrintDestinationNode.ModelChange -= this.HandleModelChange;
        }

        internal virtual void Reload() {
            this.PrintDestinationControl.NameTextBox.Text = this.PrintDestinationNode.PrintDestinationName;
            // With PrinterFormControl, changing Checked here raises CheckedChanged, which writes
            // the value back to the node's IsEnabled.
            this.PrintDestinationControl.EnabledCheckBox.Checked = this.PrintDestinationNode.IsEnabled;
        }

        internal void SetPrintDestinationEnabled(bool enabled) {
            this.PrintDestinationNode.IsEnabled = enabled;
        }

        private void HandleModelChange(object sender, EventArgs args) {
            this.Reload();
        }
    }
}
