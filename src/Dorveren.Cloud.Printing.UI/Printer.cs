namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// A print queue, named by its \\server\printer path.
    /// </summary>
    public class Printer : PrintDestination
    {
    }
}
