using System.Xml;
using Microsoft.ManagementConsole;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Node in the snap-in scope tree representing a configured upload folder of type
    /// <see cref="TransferFolderType.UploadFromLN"/>
    /// </summary>
    public class UploadFolderNode : TransferFolderNode
    {
        /// <summary>
        /// Creates a upload folder node based on an element in the configuration xml.
        /// </summary>
        /// <param name="folderConfig">The element of type 'folder' in the CloudPrintingConfig.xml.</param>
        public UploadFolderNode(XmlNode folderConfig) : base(folderConfig)
        {
            // Index 7 in the snap-in's image strips is used for upload folders, and index 6 for
            // download folders.
            ImageIndex = 7;
            SelectedImageIndex = 7;
            FormViewDescription viewDescription = new FormViewDescription();
            viewDescription.DisplayName = "Upload Folder Settings";
            viewDescription.ViewType = typeof(UploadFolderFormView);
            viewDescription.ControlType = typeof(UploadFolderFormControl);
            // This is the only view, so index 0 is shown when the node is selected.
            ViewDescriptions.Add(viewDescription);
            ViewDescriptions.DefaultIndex = 0;
        }
    }
}
