namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Image indices of the node actions in the snap-in's image strips.
    /// </summary>
    internal enum NodeMenuIcons
    {
        Save = 3,
        Revert = 4
    }
}
