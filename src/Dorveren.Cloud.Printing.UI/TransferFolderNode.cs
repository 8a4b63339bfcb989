/*
 * Presents one transfer folder's XML configuration element as an MMC scope node, reading and
 * writing its attributes and child elements in place, so edits go straight into the shared
 * document. The display name depends on the folder's own enabled flag and on its parent
 * ConnectionNode's flag, so it is rebuilt whenever either of these or the backing element changes.
 * Rename and delete are handed to the parent ConnectionNode, Save and Revert go to the
 * CloudPrintingRootNode two levels up, and Reload swaps the element and raises ModelChange.
 */
using System;
using System.ComponentModel;
using Microsoft.ManagementConsole;
using System.Xml;
using Dorveren.Cloud.Printing.UI.Properties;
using System.Windows.Forms;

namespace Dorveren.Cloud.Printing.UI {
	public abstract class TransferFolderNode : ScopeNode, INodeState {
		public event EventHandler ModelChange;
		public bool IsBeingDeleted { get; set; }
		private XmlElement folderConfig;

		public TransferFolderNode(XmlNode folderConfiguration) : base(true) {
			this.folderConfig = folderConfiguration as XmlElement;

			// At this point the node has not yet been placed under a ConnectionNode, so the name
			// is first built as disabled.
			this.UpdateDisplayName();

			base.EnabledStandardVerbs = StandardVerbs.Properties | StandardVerbs.Refresh | StandardVerbs.Rename | StandardVerbs.Delete;

			this.AddActions();
		}

		public string Name {
			get { return folderConfig.GetAttribute("name"); }
			set {
				folderConfig.SetAttribute("name", value);
				this.UpdateDisplayName();
			}
		}

		public string SourceFolder {
			get { return this.ReadChildNodeText(folderConfig, "source", string.Empty); }
			set { this.SetChildNodeText(folderConfig, "source", value); }
		}

		public string ArchiveFolder {
			get { return this.ReadChildNodeText(folderConfig, "archive", string.Empty); }
			set { this.SetChildNodeText(folderConfig, "archive", value); }
		}

		public string TargetFolder {
			get { return this.ReadChildNodeText(folderConfig, "target", string.Empty); }
			set { this.SetChildNodeText(folderConfig, "target", value); }
		}

		public bool IsEnabled {
			get {
				string value = folderConfig.GetAttribute("enabled");
				// GetAttribute returns an empty string for a missing attribute, so an absent flag
				// reads as false; "True" in any casing counts, and the setter always writes
				// lowercase "true" or "false".
				return value != null && value.Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
			}
			set {
				folderConfig.SetAttribute("enabled", value.ToString().ToLower());
				this.UpdateDisplayName();
			}
		}

		public bool DoArchive {
			get {
				// This reads the archive attribute on the folder element itself, which is separate
				// from the archive child element that holds ArchiveFolder.
				string value = folderConfig.GetAttribute("archive");
				return value != null && value.Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
			}
			set {
				folderConfig.SetAttribute("archive", value.ToString().ToLower());
			}
		}

		public bool DoOverwrite {
			get {
				string value = folderConfig.GetAttribute("overwrite");
				return value != null && value.Equals(Boolean.TrueString, StringComparison.OrdinalIgnoreCase);
			}
			set {
				folderConfig.SetAttribute("overwrite", value.ToString().ToLower());
			}
		}

		public void UpdateDisplayName() {
			bool connectionEnabled = this.GetConnectionNode() != null
				&& this.GetConnectionNode().IsEnabled;
			base.DisplayName = NodeUtils.GetDisplayName(this.Name,
					this.IsEnabled ? connectionEnabled : false);
		}

		private void AddActions() {
			Microsoft.ManagementConsole.Action action = new Microsoft.ManagementConsole.Action(Resources.SnapInAction_Save,
					Resources.SnapInAction_Save_description,
					(int)NodeMenuIcons.Save, "SaveConfig");
			base.ActionsPaneItems.Add(action);

			action = new Microsoft.ManagementConsole.Action(Resources.SnapInAction_Revert,
					Resources.SnapInAction_Revert_description,
					(int)NodeMenuIcons.Revert, "Revert");
			base.ActionsPaneItems.Add(action);
		}

		private string ReadChildNodeText(XmlElement node, string childName,
				string defaultValue) {
			// GetElementsByTagName searches all descendants, not just direct children, and
			// indexing an empty list gives null, so a missing <source> yields defaultValue, which
			// is "" for the folder properties.
			XmlNode child = node.GetElementsByTagName(childName)[0];
			if (child != null) {
				return child.InnerText;
			}
			return defaultValue;
		}

		private void SetChildNodeText(XmlElement node, string childName,
				string text) {
			XmlNode child = node.GetElementsByTagName(childName)[0];
			if (child == null) {
				// A missing child is created in the same document and appended, so setting a
				// folder on a new element adds, for example, <target>text</target>.
				child = node.OwnerDocument.CreateElement(childName);
				node.AppendChild(child);
			}
			child.InnerText = text;
		}

		internal void Reload(XmlNode folderConfiguration) {
			this.folderConfig = folderConfiguration as XmlElement;
			this.UpdateDisplayName();
			this.OnModelChange();
		}

		private void OnModelChange() {
			if (ModelChange != null) {
				ModelChange(this, EventArgs.Empty);
			}
		}

		private ConnectionNode GetConnectionNode() {
			return this.Parent as ConnectionNode;
		}

		#region ScopeNode overrides

		protected override void OnDelete(SyncStatus status) {
			this.IsBeingDeleted = true;
			this.GetConnectionNode().DeleteTransferFolderNode(this);
		}

		protected override void OnRename(string newText, SyncStatus status) {
			string newName = NodeUtils.GetBareName(newText);
			if (this.Name.Equals(newName)) {
				return;
			}
			if (this.GetConnectionNode().CanRenameTransferFolderNode(this.Name, newName) == false) {
				status.Complete("Rename failed", false);
			} else {
				// The parent call is given the old Name, which must still be current at that
				// point; setting Name afterwards writes the attribute and refreshes the display
				// name.
				this.GetConnectionNode().DoRenameTransferFolderName(this.Name, newName);
				this.Name = newName;
			}
		}

		protected override void OnAction(Microsoft.ManagementConsole.Action action, AsyncStatus status) {
			base.OnAction(action, status);
			switch ((string)action.Tag) {
				// The tags match those assigned in AddActions; if Parent.Parent is not a
				// CloudPrintingRootNode, the cast throws.
				case "SaveConfig":
					((CloudPrintingRootNode)base.Parent.Parent).Save();
					break;
				case "Revert":
					((CloudPrintingRootNode)base.Parent.Parent).Reload();
					break;
			}
		}

		#endregion

	}
}
