/*
 * Represents one print destination as an MMC scope node whose state lives in an XML config
 * element. Initialize stores the element, ParseConfig builds a T from its "path" attribute and
 * applies the "enabled" flag, and AddActions installs Save and Revert. IsEnabled reads and writes
 * the element's attributes directly. Reload swaps in a new element, reparses it and raises
 * ModelChange so open form views refresh.
 */
namespace Dorveren.Cloud.Printing.UI {
    using System;
    using System.Xml;    

    using Microsoft.ManagementConsole;

    using Action = Microsoft.ManagementConsole.Action;

    internal abstract class PrintDestinationNode<T> : ScopeNode, INodeState where T : PrintDestination, new() {
        /// <summary>
        /// The Config property casts this to XmlElement, so it must hold an element.
        /// </summary>
        private XmlNode config;
        private bool isBeingDeleted;

        public abstract string PrintDestinationStatus { get; }

        public T PrintDestination { get; private set; }
        public event EventHandler ModelChange;

        /// <summary>
        /// The name comes from the destination's UNC path. Assigning it only recomputes DisplayName
        /// from that path.
        /// </summary>
        public string PrintDestinationName {
            get {
                return this.PrintDestination.UNCPath;
            }

            set {
                this.UpdateDisplayName();
            }
        }

        public XmlElement Config {
            get { return (XmlElement)this.config; }
            set { this.config = value; }
        }

        public bool IsEnabled {
            get {
                // GetAttribute returns an empty string for a missing attribute, so anything but
                // "false" in any case counts as enabled: "False" gives false and "" gives true.
                string enabledAttr = this.Config.GetAttribute("enabled");
                return !bool.FalseString.Equals(enabledAttr, StringComparison.OrdinalIgnoreCase);
            }

            set {
                // Enabling only rewrites an existing attribute, because a missing one already
                // reads as enabled. Disabling creates the attribute or overwrites it with "false".
                XmlNode enabled = this.config.Attributes.GetNamedItem("enabled");
                if (value) {
                    if (enabled != null) {
                        enabled.Value = bool.TrueString.ToLower();
                    }
                } else {
                    if (enabled == null) {
                        this.Config.SetAttribute("enabled", bool.FalseString.ToLower());
                    } else {
                        enabled.Value = bool.FalseString.ToLower();
                    }
                }
                this.UpdateDisplayName();
            }
        }

        public PrintDestinationNode() : base(true) {
            // Deletion itself is left to subclasses through the abstract OnDelete.
            this.EnabledStandardVerbs = StandardVerbs.Properties | StandardVerbs.Delete;
        }

        public PrintDestinationNode(XmlNode destinationConfig) : this() {
            this.Initialize(destinationConfig);
        }

        public virtual void Initialize(XmlNode destinationConfig) {
            this.config = destinationConfig;
            this.ParseConfig();
            // Each call adds another Save and Revert pair to the actions pane.
            this.AddActions();
        }

        protected virtual void ParseConfig() {
            string path = this.Config.GetAttribute("path");

            T dest = new T();
            dest.UNCPath = path;

            this.PrintDestination = dest;

            string enabledAttr = this.Config.GetAttribute("enabled");
            // Assigning through IsEnabled rewrites an existing attribute in lowercase and
            // refreshes DisplayName, so "FALSE" becomes "false".
            this.IsEnabled = enabledAttr == null || !enabledAttr.Equals(bool.FalseString, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The node shows as enabled only when both it and its parent are enabled. The parent must
        /// be a ConnectionNode; a node without a parent yet shows as disabled.
        /// </summary>
        public void UpdateDisplayName() {
            ConnectionNode parentNode = (ConnectionNode)this.Parent;
            bool parentEnabled = parentNode != null && parentNode.IsEnabled;
            // Example: an enabled node under a disabled connection gets the disabled suffix.
            this.DisplayName = NodeUtils.GetDisplayName(this.PrintDestinationName, this.IsEnabled && parentEnabled);
        }

        private void AddActions() {
            // The tag strings here are the keys OnAction switches on, so they must match.
            this.ActionsPaneItems.Add(new Action(Properties.Resources.SnapInAction_Save, Properties.Resources.SnapInAction_Save_description, (int)NodeMenuIcons.Save, "SaveConfig"));
            this.ActionsPaneItems.Add(new Action(Properties.Resources.SnapInAction_Revert, Properties.Resources.SnapInAction_Revert_description, (int)NodeMenuIcons.Revert, "Revert"));
        }

        protected override void OnAction(Action action, AsyncStatus status) {
            // The root node is expected two levels up, above the connection node. Unknown tags are
            // ignored.
            switch ((string)action.Tag) {
            case "Revert":
                ((CloudPrintingRootNode)this.Parent.Parent).Reload();
                break;

            case "SaveConfig":
                ((CloudPrintingRootNode)this.Parent.Parent).Save();
                break;

            default:
                break;
            }
        }

        internal virtual void Reload(XmlNode config) {
            // ParseConfig runs before the event, so ModelChange handlers read the new values.
            this.config = config;
            this.ParseConfig();
            this.OnModelChange();
        }

        private void OnModelChange() {
            // There are no subscribers when no form view is open.
            if (this.ModelChange != null) {
                this.ModelChange(this, EventArgs.Empty);
            }
        }

        public bool IsBeingDeleted {
            get {
                return this.isBeingDeleted;
            }

            set {
                this.isBeingDeleted = value;
            }
        }

        /// <summary>
        /// Every concrete destination node must supply its own delete handling.
        /// </summary>
        protected abstract override void OnDelete(SyncStatus status);
    }
}
