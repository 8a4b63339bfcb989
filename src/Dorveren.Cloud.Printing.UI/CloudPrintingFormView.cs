/*
 * Base form view that flags the snap-in as modified whenever the user edits an input control.
 * OnShow walks the hosted control tree and attaches one shared handler to check boxes, combo
 * boxes, numeric up-downs and editable text boxes. OnHide detaches that handler and, unless the
 * scope node says it is being deleted, asks the snap-in to handle pending modifications.
 * Subclasses can also ask whether the root node reports the service as running.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Base class for views with IsModified logic.
    /// </summary>
    public class CloudPrintingFormView : FormView
    {
        /// <summary>
        /// Handles the ValueChanged event for all Controls added on the form.
        /// </summary>
        private void CloudPrintingFormView_ValueChanged(object sender, EventArgs e)
        {
            // Only ever sets the flag to true; nothing in this class clears it.
            SnapIn.IsModified = true;
        }

        /// <summary>
        /// Add listeners to controls when displaying the view.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            addOrRemoveHandlers(Control.Controls, true);
        }

        /// <summary>
        /// Remove listeners when hiding the view.
        /// </summary>
        protected override void OnHide()
        {
            // Show and hide must stay paired, because attaching twice without a removal would make
            // each change run the handler twice.
            addOrRemoveHandlers(Control.Controls, false);
            bool beingDeleted = false;

            // Scope nodes that do not implement INodeState count as not being deleted.
            if (ScopeNode is INodeState)
            {
                beingDeleted = (ScopeNode as INodeState).IsBeingDeleted;
            }

            if (!beingDeleted)
            {
                (SnapIn as CloudPrintingSnapIn).HandleIsModified();
            }
        }

        private void addOrRemoveHandlers(Control.ControlCollection controls, bool add)
        {
            foreach (Control control in controls)
            {
                if (control is CheckBox)
                {
                    if (add)
                    { (control as CheckBox).CheckedChanged += CloudPrintingFormView_ValueChanged; }
                    else
                    { (control as CheckBox).CheckedChanged -= CloudPrintingFormView_ValueChanged; }
                }
                else if (control is ComboBox)
                {
                    if (add)
                    { (control as ComboBox).SelectedIndexChanged += CloudPrintingFormView_ValueChanged; }
                    else
                    { (control as ComboBox).SelectedIndexChanged -= CloudPrintingFormView_ValueChanged; }
                }
                else if (control is NumericUpDown)
                {
                    if (add)
                    { (control as NumericUpDown).ValueChanged += CloudPrintingFormView_ValueChanged; }
                    else
                    { (control as NumericUpDown).ValueChanged -= CloudPrintingFormView_ValueChanged; }
                }
                else if (control is TextBox)
                {
                    // Read-only text boxes are skipped, so text set on them by code does not mark
                    // the snap-in modified.
                    if ((control as TextBox).ReadOnly == false)
                    {
                        if (add)
                        { (control as TextBox).TextChanged += CloudPrintingFormView_ValueChanged; }
                        else
                        { (control as TextBox).TextChanged -= CloudPrintingFormView_ValueChanged; }
                    }
                }

                // The recursion reaches controls nested in containers such as group boxes, not
                // just the top-level ones.
                if (control.Controls != null)
                {
                    addOrRemoveHandlers(control.Controls, add);
                }
            }
        }
        /// <summary>
        /// Checks if the Cloud Printing service is running.
        /// </summary>
        /// <returns>true if running, false otherwise</returns>
        protected Boolean IsServiceRunning()
        {
            // Both casts throw InvalidCastException if the snap-in or its root node is of another
            // type.
            CloudPrintingSnapIn snapIn = (CloudPrintingSnapIn)this.SnapIn;
            CloudPrintingRootNode node = (CloudPrintingRootNode)snapIn.RootNode;
            return (node.GetServiceStatus() == System.ServiceProcess.ServiceControllerStatus.Running);
        }
    }
}
