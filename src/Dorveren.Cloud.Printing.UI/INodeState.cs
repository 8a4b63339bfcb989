/*
 * Declares a deletion-in-progress flag for nodes and a generic view of a print destination's
 * enabled box and name box.
 */
namespace Dorveren.Cloud.Printing.UI
{
    public interface INodeState
    {
        bool IsBeingDeleted { get; set; }
    }

    interface IPrintDestinationControl <T> 
        where T : Dorveren.Cloud.Printing.PrintDestination
    {
        System.Windows.Forms.CheckBox EnabledCheckBox { get; set; }
        System.Windows.Forms.TextBox NameTextBox { get; set; }
    }
}
