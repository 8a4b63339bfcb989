using System.Collections.Generic;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    ///	Dialog for adding a new upload folder
    /// </summary>
    public class AddUploadFolderDialog : AddTransferFolderDialog
    {
        public AddUploadFolderDialog(List<string> existingNames)
            : base(existingNames)
        {
        }
    }
}
