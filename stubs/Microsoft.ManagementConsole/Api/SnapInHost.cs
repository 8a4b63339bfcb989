// Stands in for MMC 3.0's console (mmc.exe): what the console does with a snap-in, without a
// window. The console window of this stand-in drives a snap-in through it, and so can a test.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Hosts one snap-in: selection and form views, expansion, actions, standard verbs, closing.
    /// </summary>
    public class SnapInHost
    {
        private Dictionary<ScopeNode, FormView> views = new Dictionary<ScopeNode, FormView>();

        /// <summary>
        /// Raised when a node's name or children changed.
        /// </summary>
        internal event Action<ScopeNode> NodeChanged;

        /// <summary>
        /// Raised when another node is selected, after its view exists and before its OnShow.
        /// </summary>
        internal event System.Action SelectionChanged;

        /// <summary>
        /// Creates the snap-in of the given type and initializes it.
        /// </summary>
        public SnapInHost(Type snapInType)
        {
            this.SnapIn = (SnapIn)Activator.CreateInstance(snapInType);
            this.SnapIn.host = this;
            this.SnapIn.OnInitialize();
        }

        public SnapIn SnapIn { get; private set; }

        public ScopeNode Selected { get; private set; }

        /// <summary>
        /// The form view shown for the selected node, or null.
        /// </summary>
        public FormView SelectedView
        {
            get
            {
                FormView view = null;
                if (this.Selected != null)
                {
                    this.views.TryGetValue(this.Selected, out view);
                }
                return view;
            }
        }

        /// <summary>
        /// Selects a node: the previous view's OnHide, then the node's default view (created once,
        /// control's Initialize, then OnInitialize) and its OnShow. Returns the view.
        /// </summary>
        public FormView Select(ScopeNode node)
        {
            if (node == this.Selected)
            {
                return this.SelectedView;
            }
            FormView old = this.SelectedView;
            this.Selected = node;
            if (old != null)
            {
                old.OnHide();
                if (this.Selected != node)
                {
                    // OnHide selected something else (the node went away meanwhile).
                    return this.SelectedView;
                }
            }
            FormView view = null;
            if (node != null && node.ViewDescriptions.Count > 0 && !this.views.TryGetValue(node, out view))
            {
                FormViewDescription description = node.ViewDescriptions[node.ViewDescriptions.DefaultIndex];
                view = (FormView)Activator.CreateInstance(description.ViewType, true);
                view.ScopeNode = node;
                view.Control = (Control)Activator.CreateInstance(description.ControlType, true);
                this.views[node] = view;
                ((IFormViewControl)view.Control).Initialize(view);
                view.OnInitialize(new AsyncStatus());
            }
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged();
            }
            if (view != null)
            {
                view.OnShow();
            }
            return view;
        }

        /// <summary>
        /// Expands a node: OnExpand on its first expansion only.
        /// </summary>
        public void Expand(ScopeNode node)
        {
            if (!node.expanded)
            {
                node.expanded = true;
                node.OnExpand(new AsyncStatus());
            }
        }

        /// <summary>
        /// Runs the node's action whose Tag equals the given tag.
        /// </summary>
        public void RunAction(ScopeNode node, object tag)
        {
            foreach (Action action in node.ActionsPaneItems)
            {
                if (object.Equals(action.Tag, tag))
                {
                    node.OnAction(action, new AsyncStatus());
                    return;
                }
            }
        }

        /// <summary>
        /// The Rename verb: OnRename; a failed status puts the old name back. Returns false when
        /// the node does not enable Rename or the rename failed.
        /// </summary>
        public bool Rename(ScopeNode node, string newText)
        {
            if ((node.EnabledStandardVerbs & StandardVerbs.Rename) == 0)
            {
                return false;
            }
            string oldName = node.DisplayName;
            SyncStatus status = new SyncStatus();
            node.OnRename(newText, status);
            if (!status.success)
            {
                node.DisplayName = oldName;
            }
            return status.success;
        }

        /// <summary>
        /// The Delete verb: OnDelete. Returns false when the node does not enable Delete.
        /// </summary>
        public bool Delete(ScopeNode node)
        {
            if ((node.EnabledStandardVerbs & StandardVerbs.Delete) == 0)
            {
                return false;
            }
            node.OnDelete(new SyncStatus());
            return true;
        }

        /// <summary>
        /// Closes the console: OnSaveCustomData when the snap-in is modified, then every view's
        /// OnShutdown.
        /// </summary>
        public void Close()
        {
            if (this.SnapIn.IsModified)
            {
                this.SnapIn.OnSaveCustomData(new SyncStatus());
            }
            foreach (FormView view in this.views.Values)
            {
                view.OnShutdown(new SyncStatus());
            }
            this.views.Clear();
        }

        internal void OnNodeChanged(ScopeNode node)
        {
            if (this.NodeChanged != null)
            {
                this.NodeChanged(node);
            }
        }

        /// <summary>
        /// A removed node: when the selection was in its branch, its parent is selected; the
        /// branch's views shut down.
        /// </summary>
        internal void OnNodeRemoved(ScopeNode node)
        {
            for (ScopeNode n = this.Selected; n != null; n = n.Parent)
            {
                if (n == node)
                {
                    this.Select(node.Parent);
                    break;
                }
            }
            this.Shutdown(node);
        }

        private void Shutdown(ScopeNode node)
        {
            FormView view;
            if (this.views.TryGetValue(node, out view))
            {
                this.views.Remove(node);
                view.OnShutdown(new SyncStatus());
                view.Control.Dispose();
            }
            foreach (ScopeNode child in node.Children)
            {
                this.Shutdown(child);
            }
        }
    }
}
