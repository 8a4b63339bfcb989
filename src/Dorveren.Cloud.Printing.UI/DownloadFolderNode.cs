using System.Xml;
using Microsoft.ManagementConsole;
using Dorveren.Cloud.Printing.UI.Properties;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Node in the snap-in scope tree representing a configured download folder of type
    /// <see cref="TransferFolderType.DownloadToLN"/> 
    /// </summary>
    public class DownloadFolderNode : TransferFolderNode
    {
        /// <summary>
        /// Creates a download folder node based on an element in the configuration xml.
        /// </summary>
        /// <param name="folderConfiguration">The element of type 'folder' in the CloudPrintingConfig.xml.</param>
        public DownloadFolderNode(XmlNode folderConfiguration) : base(folderConfiguration)
        {
            // Index 6 in the snap-in's image strips; upload folders use index 7.
            ImageIndex = 6;
            SelectedImageIndex = 6;
            FormViewDescription viewDescription = new FormViewDescription();
            viewDescription.DisplayName = "Download Folder Settings";
            viewDescription.ViewType = typeof(DownloadFolderFormView);
            viewDescription.ControlType = typeof(DownloadFolderFormControl);
            // This is the only view, so index 0 is the default shown on selection.
            ViewDescriptions.Add(viewDescription);
            ViewDescriptions.DefaultIndex = 0;
        }
    }
}
