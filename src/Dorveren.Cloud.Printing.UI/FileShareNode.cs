/*
 * Exposes one file share destination's settings as typed properties over attributes of its XML
 * config element, and registers the settings form for it. Booleans are written as lower-case true
 * or false. OverwriteExisting reads as true unless the attribute says false, while
 * DeleteFileAfterCommand reads as false unless it says true. The command is stored escaped in its
 * attribute and unescaped on read.
 */
using System;
using System.IO;
using System.ComponentModel.Design;
using Microsoft.ManagementConsole;
using System.Windows.Forms;
using Dorveren.Cloud.Printing.UI.Properties;
using ServiceCore;
using System.Xml;
using System.Security;

namespace Dorveren.Cloud.Printing.UI
{
    internal class FileShareNode : PrintDestinationNode<FileShare>
    {
        #region Accessors
        public string FileShareName
        {
            get
            {
                return PrintDestinationName;
            }
        }

        public override string PrintDestinationStatus
        {
            get
            {
                return PrintDestination.Status.ToString();
            }
        }

        public bool OverwriteExisting
        {
            get
            {
                var attribute = Config.GetAttribute("overwriteExisting");
                return (!bool.FalseString.Equals(attribute, StringComparison.OrdinalIgnoreCase));
            }
            set
            {
                Config.SetAttribute("overwriteExisting", value.ToString().ToLower());
            }
        }

        public string Command
        {
            get
            {
                var command = Config.GetAttribute("command");
                if (!string.IsNullOrEmpty(command))
                {
                    // Wrapping the stored text in a SecurityElement and reading Text back reverses
                    // the setter's Escape; for example, &amp; returns to &.
                    SecurityElement securityElement = new SecurityElement("command", command);
                    command = securityElement.Text;
                }
                return command;
            }
            set
            {
                Config.SetAttribute("command", SecurityElement.Escape(value));
            }
        }

        public bool DeleteFileAfterCommand
        {
            get
            {
                var attribute = Config.GetAttribute("deleteFileAfterCommand");
                return bool.TrueString.Equals(attribute, StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                Config.SetAttribute("deleteFileAfterCommand", value.ToString().ToLower());
            }
        }

        public int CommandTimeout
        {
            get
            {
                int timeout;
                var attribute = Config.GetAttribute("commandTimeout");
                // An absent or unparsable value leaves timeout at 0, which the form view treats as
                // a disabled 10 minutes.
                Int32.TryParse(attribute, out timeout);
                return timeout;
            }
            set
            {
                Config.SetAttribute("commandTimeout", value.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Sets the icon, then adds a form view that pairs FileShareFormView with
        /// FileShareFormControl as the default view. The view relies on this pairing when it casts
        /// its node and control.
        /// </summary>
        public override void Initialize(XmlNode fileShareConfig)
        {
            base.Initialize(fileShareConfig);
            ImageIndex = 5;
            SelectedImageIndex = ImageIndex;

            // add a view to this scope pane work with it
            var fileShareFormView = new FormViewDescription();
            fileShareFormView.DisplayName = "File Share Settings";
            fileShareFormView.ViewType = typeof(FileShareFormView);
            fileShareFormView.ControlType = typeof(FileShareFormControl);
            ViewDescriptions.Add(fileShareFormView);
            ViewDescriptions.DefaultIndex = 0;
        }

        #region ConfigNode implementation

        /// <summary>
        /// A missing attribute is written back as true. The resolved value is then copied onto the
        /// PrintDestination so that it matches the config.
        /// </summary>
        protected override void ParseConfig()
        {
            base.ParseConfig();
            var attribute = Config.GetAttribute("overwriteExisting");
            OverwriteExisting = attribute == null || (!attribute.Equals(bool.FalseString, StringComparison.InvariantCultureIgnoreCase));
            PrintDestination.OverwriteExisting = OverwriteExisting;
        }

        /// <summary>
        /// Marks the node as being deleted, then leaves the removal to the parent ConnectionNode.
        /// </summary>
        protected override void OnDelete(SyncStatus status)
        {
            IsBeingDeleted = true;
            // Send the request to the parent node to delete me!
            ((ConnectionNode)Parent).DeleteFileShareNode(this);
        }
        #endregion

    }
}
