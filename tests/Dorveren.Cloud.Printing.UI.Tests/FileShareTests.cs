/*
 * Tests the file share parts of the snap-in: how CommandLine joins and splits a command and its
 * arguments, how the file share view keeps its command and timeout through saving and reloading,
 * and which paths the add dialog accepts. WithShare builds each case on a new temporary folder. It
 * loads a connection from XML through ConnectionConfigTests.Load, adds it under a fresh host's
 * root and expands it, and afterwards clears everything and deletes the folder.
 * ConsoleJobsTests.Modal and Click press the browse button and close the dialog it opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using ServiceCore;
using Xunit;

namespace Dorveren.Cloud.Printing.UI.Tests
{
    public class FileShareTests
    {
        /// <summary>
        /// Runs the test with a connection holding one file share (a new folder), expanded in the
        /// console's tree; afterwards the views are hidden and shut down.
        /// </summary>
        static void WithShare(string attributes, Action<SnapInHost, ConnectionNode, FileShareNode> test)
        {
            // The "N" format gives a unique name without dashes, so repeated runs never share a
            // folder.
            string share = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(share);
            var host = new SnapInHost(typeof(CloudPrintingSnapIn));
            // the save prompt on leaving an edited view keeps the edits
            host.SnapIn.Console.Answer = d => DialogResult.Cancel;
            try
            {
                // attributes is placed straight into the fileShare element.
                var conn = ConnectionConfigTests.Load("<connection name='c'><fileShare path='" + share + "' " + attributes + "/></connection>");
                host.SnapIn.RootNode.Children.Add(conn);
                host.Expand(conn);
                // Single throws unless the connection has exactly one child.
                test(host, conn, (FileShareNode)conn.Children.Single());
            }
            finally
            {
                host.Select(null);
                host.SnapIn.RootNode.Children.Clear();
                ((CloudPrintingRootNode)host.SnapIn.RootNode).Dispose();
                // Directory.Delete without recursion needs the folder to be empty.
                Directory.Delete(share);
            }
        }

        [Fact]
        public void CommandLineSplitsAndJoins()
        {
            // A command containing a space is quoted when joined; parsing splits after the quoted
            // command, an unquoted line splits at its first space, and a lone command gets "" for
            // arguments and no trailing space.
            var line = new CommandLine("/opt/my tools/print", "-q \"a b\"");
            Assert.Equal("\"/opt/my tools/print\" -q \"a b\"", line.ToString());
            var back = new CommandLine(line.ToString());
            Assert.Equal(new[] { "/opt/my tools/print", "-q \"a b\"" }, new[] { back.Command, back.Arguments });
            back = new CommandLine("lpr -P x");
            Assert.Equal(new[] { "lpr", "-P x" }, new[] { back.Command, back.Arguments });
            back = new CommandLine("lpr");
            Assert.Equal(new[] { "lpr", "" }, new[] { back.Command, back.Arguments });
            Assert.Equal("lpr", back.ToString());
        }

        [Fact]
        public void ViewKeepsTheCommandAndTheTimeoutSign()
        {
            WithShare("commandTimeout='5000'", (host, conn, share) =>
            {
                var view = (FileShareFormView)host.Select(share);
                var control = (FileShareFormControl)view.Control;
                // out of range: a disabled 10 seconds
                Assert.Equal(10, control.timeoutUpDown.Value);
                Assert.False(control.timeoutCheckBox.Checked || control.timeoutUpDown.Enabled);

                // A disabled timeout is stored negated: (false, 30) gives -30, while (true, 45)
                // stays 45.
                view.SetCommandTimeout(false, 30);
                Assert.Equal(-30, share.CommandTimeout);
                view.Reload();
                Assert.Equal(30, control.timeoutUpDown.Value);
                Assert.False(control.timeoutCheckBox.Checked || control.timeoutUpDown.Enabled);

                view.SetCommandTimeout(true, 45);
                view.Reload();
                Assert.Equal(45, control.timeoutUpDown.Value);
                Assert.True(control.timeoutCheckBox.Checked && control.timeoutUpDown.Enabled);
                Assert.Equal(45, share.CommandTimeout);

                view.SetCommand("/opt/my tools/print", "-q %f");
                // Round trip: the connection is saved to XML and loaded as a second connection,
                // whose view must show the same values.
                var saved = ConnectionConfigTests.Load(conn.SaveToXml().OuterXml);
                host.SnapIn.RootNode.Children.Add(saved);
                host.Expand(saved);
                view = (FileShareFormView)host.Select(saved.Children.Single());
                control = (FileShareFormControl)view.Control;
                Assert.Equal("/opt/my tools/print", control.commandTextBox.Text);
                Assert.Equal("-q %f", control.argumentsTextBox.Text);
                Assert.Equal(45, control.timeoutUpDown.Value);

                // browsing starts in the command's folder: of a path in quotes, and none above a root folder
                foreach (string command in new[] { "\"/opt/my tools/print\"", "/" })
                {
                    control.commandTextBox.Text = command;
                    // The browse dialog is closed as soon as it is shown; only its initial folder
                    // is checked.
                    ConsoleJobsTests.Modal(() => ConsoleJobsTests.Click(control.browseButton), f => f.Close());
                    // The quoted path gives its folder; "/" has no folder above it, so the one set
                    // before is kept.
                    Assert.Equal("/opt/my tools", control.openFileDialog.InitialDirectory);
                }
            });
        }

        [Fact]
        public void AddDialogAcceptsOnlyANewSharePath()
        {
            WithShare("", (host, conn, share) =>
            {
                // Built with the connection so it can reject the share the connection already has.
                var dialog = new AddFileShareDialog(conn);
                var ok = (Button)dialog.AcceptButton;
                Assert.False(ok.Enabled);
                // A path under the existing share and a UNC path are accepted; the existing share
                // itself, a relative path and the root are rejected.
                foreach (var c in new[] { new { text = share.FileShareName + "/new", ok = true }, new { text = share.FileShareName, ok = false },
                    new { text = "rel/x", ok = false }, new { text = "/", ok = false }, new { text = @"\\srv\share", ok = true } })
                {
                    dialog.uncPathText.Text = c.text;
                    Assert.True(c.ok == ok.Enabled, c.text);
                }
                dialog.Dispose();
            });
        }
    }
}
