// Stand-in for the print spooler's System.Printing.PrintQueueStatus (System.Printing.dll, not in Mono):
// the state flags of a print queue, with the spooler's names and values, limited to None and the
// states the print service stand-in reports.
namespace System.Printing
{
    [Flags]
    public enum PrintQueueStatus
    {
        None = 0,
        Paused = 1,
        Error = 2,
        PaperJam = 8,
        PaperOut = 16,
        Offline = 128,
        Busy = 512,
        Printing = 1024,
        NotAvailable = 4096
    }
}
