namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// A folder the service writes print items to as files.
    /// </summary>
    public class FileShare : PrintDestination
    {
        public FileShareAvailabilityStatus Status { get; set; } = FileShareAvailabilityStatus.Unknown;

        public bool OverwriteExisting { get; set; }
    }
}
