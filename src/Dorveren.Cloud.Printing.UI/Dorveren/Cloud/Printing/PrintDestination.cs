namespace Dorveren.Cloud.Printing
{
    /// <summary>
    /// A place the service delivers print items to, named by its path.
    /// </summary>
    public class PrintDestination
    {
        public string UNCPath { get; set; }
    }
}
