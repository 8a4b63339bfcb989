// Stands in for MMC 3.0's managed API (Microsoft.ManagementConsole.dll): scope nodes, their
// children, views, actions and standard verbs.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// A node of the console's scope tree.
    /// </summary>
    public class ScopeNode
    {
        private string displayName;
        internal SnapIn snapIn;
        internal bool hideExpandIcon;
        internal bool expanded;

        public ScopeNode() : this(false)
        {
        }

        public ScopeNode(bool hideExpandIcon)
        {
            this.hideExpandIcon = hideExpandIcon;
            this.Children = new ScopeNodeCollection(this);
            this.ViewDescriptions = new ViewDescriptionCollection();
            this.ActionsPaneItems = new ActionsPaneItemCollection();
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set
            {
                this.displayName = value;
                this.Changed();
            }
        }

        public int ImageIndex { get; set; }

        public int SelectedImageIndex { get; set; }

        public ViewDescriptionCollection ViewDescriptions { get; private set; }

        public ActionsPaneItemCollection ActionsPaneItems { get; private set; }

        public ScopeNodeCollection Children { get; private set; }

        public ScopeNode Parent { get; internal set; }

        /// <summary>
        /// The snap-in of the tree this node is in; null until the node is a snap-in's root node or
        /// in its tree.
        /// </summary>
        public SnapIn SnapIn
        {
            get { return this.Parent != null ? this.Parent.SnapIn : this.snapIn; }
        }

        public StandardVerbs EnabledStandardVerbs { get; set; }

        internal SnapInHost Host
        {
            get { return this.SnapIn == null ? null : this.SnapIn.host; }
        }

        /// <summary>
        /// Tells the console that the node's name or children changed.
        /// </summary>
        internal void Changed()
        {
            if (this.Host != null)
            {
                this.Host.OnNodeChanged(this);
            }
        }

        protected internal virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        /// <summary>
        /// Called once, when the node is first expanded.
        /// </summary>
        protected internal virtual void OnExpand(AsyncStatus status)
        {
        }

        protected internal virtual void OnDelete(SyncStatus status)
        {
        }

        protected internal virtual void OnRename(string newText, SyncStatus status)
        {
        }
    }

    /// <summary>
    /// The children of a scope node; adding sets their Parent, removing shuts down their views.
    /// </summary>
    public class ScopeNodeCollection : Collection<ScopeNode>
    {
        private ScopeNode owner;

        internal ScopeNodeCollection(ScopeNode owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, ScopeNode item)
        {
            base.InsertItem(index, item);
            item.Parent = this.owner;
            this.owner.Changed();
        }

        protected override void RemoveItem(int index)
        {
            ScopeNode item = this[index];
            base.RemoveItem(index);
            // Parent is cleared only afterwards, so the removed node's views still reach the snap-in.
            if (this.owner.Host != null)
            {
                this.owner.Host.OnNodeRemoved(item);
            }
            item.Parent = null;
            this.owner.Changed();
        }

        protected override void ClearItems()
        {
            while (this.Count > 0)
            {
                this.RemoveItem(this.Count - 1);
            }
        }
    }

    /// <summary>
    /// The views of a scope node; the console shows the one at DefaultIndex.
    /// </summary>
    public class ViewDescriptionCollection : Collection<FormViewDescription>
    {
        public int DefaultIndex { get; set; }
    }

    /// <summary>
    /// A view made of a Windows Forms control (ControlType) and its FormView (ViewType).
    /// </summary>
    public class FormViewDescription
    {
        public string DisplayName { get; set; }

        public Type ViewType { get; set; }

        public Type ControlType { get; set; }
    }

    /// <summary>
    /// The actions a node shows in the actions pane.
    /// </summary>
    public class ActionsPaneItemCollection : Collection<Action>
    {
    }

    /// <summary>
    /// An action of the actions pane; choosing it calls the node's OnAction.
    /// </summary>
    public class Action
    {
        public Action(string displayName, string description, int imageIndex, object tag)
        {
            this.DisplayName = displayName;
            this.Description = description;
            this.Tag = tag;
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public object Tag { get; set; }
    }

    /// <summary>
    /// The console's own verbs that a node enables.
    /// </summary>
    [Flags]
    public enum StandardVerbs
    {
        Delete = 4,
        Properties = 8,
        Rename = 16,
        Refresh = 32
    }
}
