using System.Collections.Generic;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for adding a new download folder
    /// </summary>
    public class AddDownloadFolderDialog : AddTransferFolderDialog
    {
        public AddDownloadFolderDialog(List<string> existingNames)
            : base(existingNames)
        {
        }
    }
}
