// Stands in for MMC 3.0's managed API (Microsoft.ManagementConsole.dll): form views and the
// status objects the console passes to a snap-in's calls.
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// A view that shows a Windows Forms control for a scope node.
    /// </summary>
    public class FormView
    {
        public ScopeNode ScopeNode { get; internal set; }

        public Control Control { get; internal set; }

        public SnapIn SnapIn
        {
            get { return this.ScopeNode.SnapIn; }
        }

        /// <summary>
        /// Called once, after the control's Initialize.
        /// </summary>
        protected internal virtual void OnInitialize(AsyncStatus status)
        {
        }

        protected internal virtual void OnShow()
        {
        }

        protected internal virtual void OnHide()
        {
        }

        /// <summary>
        /// Called when the node goes away or the console closes.
        /// </summary>
        protected internal virtual void OnShutdown(SyncStatus status)
        {
        }
    }

    /// <summary>
    /// A form view's control; the console hands it its view before the view's OnInitialize.
    /// </summary>
    public interface IFormViewControl
    {
        void Initialize(FormView view);
    }

    /// <summary>
    /// How a snap-in call ended; by default it succeeds.
    /// </summary>
    public class Status
    {
        internal bool success = true;

        public void Complete(string message, bool success)
        {
            this.success = success;
        }
    }

    public class SyncStatus : Status
    {
    }

    public class AsyncStatus : Status
    {
    }
}
