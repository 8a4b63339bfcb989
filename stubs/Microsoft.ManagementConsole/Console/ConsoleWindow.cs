// Stands in for MMC 3.0's console (mmc.exe): one console window for the snap-in of the assembly
// named on the command line: scope tree, the selected node's form view, the actions pane.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.Host
{
    /// <summary>
    /// The console window; what it does with the snap-in goes through <see cref="SnapInHost"/>.
    /// </summary>
    public class ConsoleWindow : Form
    {
        private SnapInHost host;
        private TreeView tree = new TreeView();
        private Panel resultPane = new Panel();
        private FlowLayoutPanel actionsPane = new FlowLayoutPanel();
        private Label title = new Label();
        private Dictionary<ScopeNode, TreeNode> treeNodes = new Dictionary<ScopeNode, TreeNode>();
        private bool syncing;

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // As in MMC, an error thrown by the snap-in is shown and the console goes on.
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message, "Snap-in error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            Type snapInType = SnapInSettingsAttribute.Find(Assembly.LoadFrom(args[0]));
            Application.Run(new ConsoleWindow(new SnapInHost(snapInType)));
        }

        public ConsoleWindow(SnapInHost host)
        {
            this.host = host;
            this.Text = "Console Root";
            this.Size = new Size(1100, 700);
            this.resultPane.Dock = DockStyle.Fill;
            this.tree.Dock = DockStyle.Left;
            this.tree.Width = 260;
            this.tree.HideSelection = false;
            this.tree.LabelEdit = true;
            this.tree.ImageList = host.SnapIn.SmallImages.list;
            this.actionsPane.Dock = DockStyle.Right;
            this.actionsPane.Width = 220;
            this.actionsPane.FlowDirection = FlowDirection.TopDown;
            this.actionsPane.WrapContents = false;
            this.actionsPane.BorderStyle = BorderStyle.FixedSingle;
            this.title.Font = new Font(this.Font, FontStyle.Bold);
            this.title.AutoSize = true;
            this.Controls.Add(this.resultPane);
            this.Controls.Add(this.tree);
            this.Controls.Add(this.actionsPane);
            // Only a File menu holding Exit is built here, unlike MMC, whose frame also offers
            // Action, View, Favorites, Window and Help menus.
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            file.DropDownItems.Add("Exit", null, (s, e) => this.Close());
            menu.Items.Add(file);
            this.Controls.Add(menu);

            this.tree.AfterSelect += (s, e) => { if (!this.syncing) this.host.Select((ScopeNode)e.Node.Tag); };
            this.tree.BeforeExpand += (s, e) => { this.host.Expand((ScopeNode)e.Node.Tag); this.Sync((ScopeNode)e.Node.Tag); };
            this.tree.BeforeLabelEdit += (s, e) =>
                e.CancelEdit = (((ScopeNode)e.Node.Tag).EnabledStandardVerbs & StandardVerbs.Rename) == 0;
            this.tree.AfterLabelEdit += this.tree_AfterLabelEdit;
            host.NodeChanged += this.host_NodeChanged;
            host.SelectionChanged += this.host_SelectionChanged;
            host.SnapIn.Console.owner = this;

            ScopeNode root = host.SnapIn.RootNode;
            this.tree.Nodes.Add(this.Sync(root));
            this.treeNodes[root].Expand();
            host.Select(root);
        }

        /// <summary>
        /// Brings a node's tree item (made on first use) and its children's up to date; an
        /// unexpanded node without children that does not hide its expand mark gets a placeholder.
        /// </summary>
        private TreeNode Sync(ScopeNode node)
        {
            TreeNode item;
            if (!this.treeNodes.TryGetValue(node, out item))
            {
                item = new TreeNode();
                item.Tag = node;
                this.treeNodes[node] = item;
            }
            item.Text = node.DisplayName;
            item.ImageIndex = node.ImageIndex;
            item.SelectedImageIndex = node.SelectedImageIndex;
            List<TreeNode> children = node.Children.Select(this.Sync).ToList();
            if (children.Count == 0 && !node.expanded && !node.hideExpandIcon)
            {
                children.Add(new TreeNode());
            }
            if (!children.SequenceEqual(item.Nodes.Cast<TreeNode>()))
            {
                this.syncing = true;
                item.Nodes.Clear();
                item.Nodes.AddRange(children.ToArray());
                this.syncing = false;
                this.SelectTreeNode();
            }
            return item;
        }

        private void host_NodeChanged(ScopeNode node)
        {
            if (this.treeNodes.ContainsKey(node))
            {
                this.Sync(node);
            }
            if (node == this.host.Selected)
            {
                this.Text = "Console Root\\" + node.DisplayName;
                this.title.Text = node.DisplayName;
            }
        }

        private void SelectTreeNode()
        {
            TreeNode item = null;
            if (this.host.Selected != null)
            {
                this.treeNodes.TryGetValue(this.host.Selected, out item);
            }
            this.syncing = true;
            this.tree.SelectedNode = item;
            this.syncing = false;
        }

        /// <summary>
        /// Shows the selected node's view and its actions and enabled verbs.
        /// </summary>
        private void host_SelectionChanged()
        {
            this.SelectTreeNode();
            ScopeNode node = this.host.Selected;
            FormView view = this.host.SelectedView;
            // The result pane shows only a FormView, and a node without one leaves the pane empty,
            // whereas MMC also shows list views and HTML views for a selected node.
            this.resultPane.Controls.Clear();
            if (view != null)
            {
                view.Control.Dock = DockStyle.Fill;
                this.resultPane.Controls.Add(view.Control);
            }
            this.Text = node == null ? "Console Root" : "Console Root\\" + node.DisplayName;
            this.actionsPane.Controls.Clear();
            if (node == null)
            {
                return;
            }
            this.title.Text = node.DisplayName;
            this.actionsPane.Controls.Add(this.title);
            foreach (Action action in node.ActionsPaneItems)
            {
                object tag = action.Tag;
                this.AddAction(action.DisplayName, () => this.host.RunAction(node, tag));
            }
            // Of the standard verbs only Rename and Delete get an entry in this actions pane; MMC
            // also lists other enabled verbs, such as Refresh and Properties.
            if ((node.EnabledStandardVerbs & StandardVerbs.Rename) != 0)
            {
                this.AddAction("Rename", () => this.treeNodes[node].BeginEdit());
            }
            if ((node.EnabledStandardVerbs & StandardVerbs.Delete) != 0)
            {
                this.AddAction("Delete", () => this.host.Delete(node));
            }
        }

        private void AddAction(string text, System.Action run)
        {
            LinkLabel link = new LinkLabel();
            link.Text = text;
            link.AutoSize = true;
            link.LinkClicked += (s, e) => run();
            this.actionsPane.Controls.Add(link);
        }

        /// <summary>
        /// The label always shows DisplayName: the edit itself is dropped and the snap-in renames.
        /// </summary>
        private void tree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = true;
            if (e.Label != null)
            {
                this.host.Rename((ScopeNode)e.Node.Tag, e.Label);
            }
            this.BeginInvoke((MethodInvoker)(() => e.Node.Text = ((ScopeNode)e.Node.Tag).DisplayName));
        }

        /// <summary>
        /// MMC's frame is no Windows Forms form: a view's field that fails validation does not
        /// keep it open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = false;
            base.OnFormClosing(e);
            this.host.Close();
        }
    }
}
