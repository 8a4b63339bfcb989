using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Dorveren.Cloud.Printing.UI.Properties;
using Microsoft.Win32;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;

namespace Dorveren.Cloud.Printing.UI
{
    /// <summary>
    /// Type of Single Snap-in for controlling the DorverenCloudPrintingService windows service.
    /// This snap-in consists of one node type - <see cref="CloudPrintingRootNode"/>.
    /// </summary>
    [SnapInSettings("{6AE47092-4BD5-4D50-B2E9-0D5966D7B18E}", DisplayName = "Dorveren Cloud Printing",
        Description = "Configure Dorveren Cloud Printing for LN", Vendor = "Dorveren")]
    [SnapInAbout("CloudPrintingAbout.dll", IconId = 101)]
    public class CloudPrintingSnapIn : SnapIn
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CloudPrintingSnapIn()
        {
            // Create root node.
            RootNode = new CloudPrintingRootNode();

            // Configure images
            Color fx_green = Color.FromArgb(0, 255, 0);
            string imageName = "Dorveren.Cloud.Printing.UI.images.large.bmp";
            Bitmap image = new Bitmap(typeof(CloudPrintingSnapIn).Assembly.GetManifestResourceStream(imageName));
            // Pure green pixels in the embedded strips are drawn as transparent.
            LargeImages.TransparentColor = fx_green;
            LargeImages.AddStrip(image);

            imageName = "Dorveren.Cloud.Printing.UI.images.small.bmp";
            image = new Bitmap(typeof(CloudPrintingSnapIn).Assembly.GetManifestResourceStream(imageName));
            SmallImages.TransparentColor = fx_green;
            SmallImages.AddStrip(image);
        }

        /// <summary>
        /// If this snap-in IsModified, then handle it by calling OnSaveCustomData (which asks user
        /// whether to save or not).
        /// </summary>
        /// <remarks>
        ///   Called from <see cref="CloudPrintingRootNode"/> before a connection is added.
        /// </remarks>
        public void HandleIsModified()
        {
            if (IsModified)
            {
                // A null status tells OnSaveCustomData that the call did not come from MMC, so
                // answering No discards the edits.
                OnSaveCustomData(null);
            }
        }

        /// <summary>
        /// Overrides <see cref="Microsoft.ManagementConsole.SnapIn.OnSaveCustomData"/>
        /// </summary>
        protected override byte[] OnSaveCustomData(SyncStatus status)
        {
            CloudPrintingRootNode cloudPrintingRootNode = RootNode as CloudPrintingRootNode;

            MessageBoxParameters parameters = new MessageBoxParameters();
            parameters.Buttons = MessageBoxButtons.YesNo;
            parameters.Caption = Resources.SnapInAction_Save;
            parameters.DefaultButton = MessageBoxDefaultButton.Button1;
            parameters.Icon = MessageBoxIcon.Question;
            parameters.Text = Resources.Question_save;
            // Both answers go through this prompt; any other result leaves the changes unsaved and
            // in place.
            DialogResult result = Console.ShowDialog(parameters);
            switch (result)
            {
                case DialogResult.Yes:
                    // Save config file and also reload service.
                    cloudPrintingRootNode.Save();
                    break;
                case DialogResult.No:
                    // When MMC itself is saving (status not null), answering No leaves the
                    // in-memory edits in place.
                    if (status == null) // called from HandleIsModified: discard the changes
                    {
                        cloudPrintingRootNode.Reload(); // reload configuration
                    }
                    break;
            }
            // Settings live in the configuration file, so the console file gets an empty byte
            // array.
            return new byte[0]; // No custom data is stored in the console file.
        }

        /// <summary>
        /// Overrides <see cref="SnapIn.OnInitialize"/>
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            string actualVersion = GetActualVersionString();
            RegistryKey regkey = null;
            try
            {
                // Opening the key for writing needs admin rights; any failure is swallowed so that
                // the console still loads.
                regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MMC\SnapIns\FX:{6AE47092-4BD5-4D50-B2E9-0D5966D7B18E}", true);
                if (regkey != null)
                {
                    object savedVersion = regkey.GetValue("Version");
                    // The key is written only when the stored version is missing or different.
                    if (savedVersion == null || !actualVersion.Equals(savedVersion.ToString()))
                    {
                        regkey.SetValue("Version", actualVersion);
                    }
                }
            }
            catch 
            {
                // do nothing
            }
            finally
            {
                if (regkey != null)
                {
                    regkey.Close();
                }
            }
        }

        /// <summary>
        /// Return the version number specified in the assembly manifest.
        /// This version number is displayed in Add/Remove Programs.
        /// </summary>
        public static string GetActualVersionString()
        {
            Assembly current = typeof(CloudPrintingSnapIn).Assembly;
            // This reads the file version resource, not the assembly version.
            FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(current.Location);
            return versionInfo.FileVersion;
        }
    }
}
