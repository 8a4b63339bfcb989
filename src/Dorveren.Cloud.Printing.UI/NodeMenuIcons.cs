namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Image indices of the node actions, as the other nodes pass them.
    /// </summary>
    internal enum NodeMenuIcons
    {
        Save = 3,
        Revert = 4
    }
}
