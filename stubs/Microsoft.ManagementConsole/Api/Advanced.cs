// Stands in for MMC 3.0's managed API (Microsoft.ManagementConsole.dll), namespace
// Microsoft.ManagementConsole.Advanced: the console's dialogs.
using System;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole.Advanced
{
    /// <summary>
    /// The console a snap-in runs in: shows its dialogs modally, owned by the console window.
    /// </summary>
    public class Console
    {
        internal IWin32Window owner;

        /// <summary>
        /// When set (by a test), answers each dialog instead of showing it: receives the Form or
        /// the MessageBoxParameters and returns the result.
        /// </summary>
        public Func<object, DialogResult> Answer { get; set; }

        public DialogResult ShowDialog(Form form)
        {
            return this.Answer != null ? this.Answer(form) : form.ShowDialog(this.owner);
        }

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            if (this.Answer != null)
            {
                return this.Answer(parameters);
            }
            return MessageBox.Show(this.owner, parameters.Text, parameters.Caption, parameters.Buttons,
                parameters.Icon, parameters.DefaultButton);
        }
    }

    /// <summary>
    /// A message box to show through <see cref="Console.ShowDialog(MessageBoxParameters)"/>.
    /// </summary>
    public class MessageBoxParameters
    {
        public MessageBoxButtons Buttons { get; set; }

        public string Caption { get; set; }

        public MessageBoxDefaultButton DefaultButton { get; set; }

        public MessageBoxIcon Icon { get; set; }

        public string Text { get; set; }
    }
}
