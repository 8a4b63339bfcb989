/*
 * Drives the Cloud Printing console snap-in against a running print service and an in-process LN
 * server, checking what each view shows or reports. ServiceFixture creates the folders, writes the
 * service config and the log4net file, starts LNServer on a free port, opens the snap-in in a
 * SnapInHost, starts the service through the root node and waits until a QueryClient gets an
 * answer. All tests in ServiceJobsTests share that one fixture, its console and its running
 * service. Until pumps Windows messages while polling, so timers and posted callbacks run, and
 * Closing builds on it to catch, read and close the modal forms the views open. Tests that stop
 * the service or edit a form field put it back in finally, so later tests find the shared state
 * unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Adapter4Erp.impl.util.encryption;
using Dorveren.Cloud.Printing.UI.Properties;
using Microsoft.ManagementConsole;
using Xunit;

namespace Dorveren.Cloud.Printing.UI.Tests
{
    /// <summary>
    /// The console with one connection to an in-process LN stand-in, and the print service stand-in
    /// started through the console; the service is stopped at the end.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Folder of the assembly holding QueryClient; the fixture writes CloudPrintingConfig.xml
        /// and log4net.config here, and the tests read the service log, services.txt and
        /// PrintQueues.txt from it.
        /// </summary>
        public static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(QueryClient).Assembly.EscapedCodeBase).LocalPath);
        /// <summary>
        /// A new folder for each fixture, named by a GUID in "N" format (32 hex digits, no dashes);
        /// Dispose deletes it with everything under it.
        /// </summary>
        public readonly string Temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly string Url;
        public readonly SnapInHost Host;
        internal readonly CloudPrintingRootNode Root;
        internal readonly ConnectionNode Conn;

        public ServiceFixture()
        {
            // ln is the LN server's root, with "in" as the download folder's source;
            // share/failures holds the files the file share view counts and retries; local is the
            // download target.
            Directory.CreateDirectory(Path.Combine(Temp, "ln", "in"));
            Directory.CreateDirectory(Path.Combine(Temp, "share", "failures"));
            Directory.CreateDirectory(Path.Combine(Temp, "local"));
            // LN is started first because its URL, including the port it was given, goes into the
            // config's baseURL.
            Url = StartLN(Path.Combine(Temp, "ln"));
            // INFO level and a message-only pattern keep the log plain enough for the status view
            // test to match the reload lines with a regex.
            File.WriteAllText(Path.Combine(Dir, "log4net.config"), "<log4net><appender name='RollingFile' type='log4net.Appender.RollingFileAppender'>"
                + "<file value='CloudPrintingService.log'/><layout type='log4net.Layout.PatternLayout'><conversionPattern value='%message%newline'/></layout>"
                + "</appender><root><level value='INFO'/><appender-ref ref='RollingFile'/></root></log4net>");
            // Removes an older log, so reload lines from an earlier run cannot satisfy that match.
            File.Delete(Path.Combine(Dir, "CloudPrintingService.log"));
            // One connection "ln" with two printers, Labels and Gone (the printer test expects the
            // spooler not to list Gone), a file share under Temp and an archiving download folder;
            // the password is the value getEncryptionPassword gives for the same password LNServer
            // is started with.
            File.WriteAllText(Path.Combine(Dir, "CloudPrintingConfig.xml"), "<cloudPrinting><connection name='ln'><itemRetriever><lnConnection><username>alice</username>"
                + "<password>" + PasswordEncryption.getEncryptionPassword("secret") + "</password><baseURL>" + Url + "</baseURL><environment>prod</environment>"
                + @"</lnConnection></itemRetriever><printer path='\\printserver\Labels'/><printer path='\\printserver\Gone'/><fileShare path='" + Temp + "/share'/>"
                + "<downloadFolder name='d' archive='true'><source>in</source><target>" + Temp + "/local</target><archive>arc</archive></downloadFolder></connection></cloudPrinting>");
            // Created only after the config file is written, since the root node's first child is
            // expected to be the connection it describes.
            Host = new SnapInHost(typeof(CloudPrintingSnapIn));
            // Answer decides every dialog the console shows; it defaults to Cancel so no test
            // hangs on one, and the add-printer test swaps it and then restores this.
            Host.SnapIn.Console.Answer = d => DialogResult.Cancel;
            Root = (CloudPrintingRootNode)Host.SnapIn.RootNode;
            Conn = (ConnectionNode)Root.Children[0];
            // Expanding fills Conn.Children with the printer, file share and download folder nodes
            // the tests look up.
            Host.Expand(Conn);
            Root.StartService();
            // StartService does not wait for the service to answer, so the fixture polls before
            // any test runs.
            WaitForService();
        }

        /// <summary>
        /// Gets a free port by binding a listener to port 0 and releasing it, then runs LNServer on
        /// that port on a background thread, which ends with the test process; the arguments follow
        /// the same order as in the web client fixture (port, root, session timeout in seconds,
        /// company, environments, user:password).
        /// </summary>
        public static string StartLN(string root)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            new Thread(new LNServer.Server(new[] { port, root, "600", "100", "prod", "alice:secret" }).Run) { IsBackground = true }.Start();
            return "http://localhost:" + port;
        }

        public void WaitForService()
        {
            // Up to 200 polls 100 ms apart (about 20 s); Temp always exists, so Exists is true
            // once the service answers, and an exception while it is not yet listening counts as
            // not ready.
            ServiceJobsTests.Until(() =>
            {
                try
                {
                    using (var client = new QueryClient())
                    {
                        return client.CheckFolder(Temp).Exists;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            });
        }

        public void Dispose()
        {
            // Stops the service started in the constructor, deselects so no view stays on a node,
            // clears and disposes the node tree, and only then removes the config file and the
            // temporary folder tree.
            Root.StopService();
            Host.Select(null);
            Root.Children.Clear();
            Root.Dispose();
            File.Delete(Path.Combine(Dir, "CloudPrintingConfig.xml"));
            Directory.Delete(Temp, true);
        }
    }

    /// <summary>
    /// One ServiceFixture serves every test here, so each test must leave the service, the node
    /// tree and form fields as it found them.
    /// </summary>
    public class ServiceJobsTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture f;

        public ServiceJobsTests(ServiceFixture fixture)
        {
            f = fixture;
        }

        internal static void Until(Func<bool> done)
        {
            // Returns as soon as done is true or after 200 tries (about 20 s) and never throws on
            // timeout, so callers assert afterwards; DoEvents lets WinForms timers and posted
            // continuations run on this thread while it waits.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs the action, then waits for a modal form (shown by the action or by a worker it
        /// started), reads it (a message box's text unless told otherwise; null: not yet) and
        /// closes it. Workers report on this thread, as on the console's.
        /// </summary>
        internal static string Closing(System.Action action, Func<Form, string> read = null)
        {
            // With this context installed, continuations of background work are posted to this
            // thread's message queue, where the DoEvents in Until runs them.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The default reader takes the non-public instance field msgbox_text from the form, so
            // it expects the modal form to be a message box with that field.
            read = read ?? (form => (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
            string text = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last modal form in OpenForms is the innermost dialog, the one the action
                    // is waiting on.
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Modal);
                    // A null read leaves the form open, and the next tick, 100 ms later, tries
                    // again.
                    if (form != null && (text = read(form)) != null)
                    {
                        form.Close();
                    }
                };
                timer.Start();
                // The timer is started before the action because the action may open the modal
                // form itself and block in its message loop; the ticks still run inside that loop
                // and close the form from there.
                action();
                // Covers forms opened later by a worker; if none is read within about 20 s, null
                // is returned.
                Until(() => text != null);
            }
            return text;
        }

        internal static void AssertFormatted(string format, string text)
        {
            // Regex.Escape turns "{0}" into "\{0}", which is then replaced by ".+", so each
            // placeholder matches any non-empty text and the rest must match literally, anchored
            // at both ends; only {0} is handled.
            Assert.Matches("^" + Regex.Escape(format).Replace(@"\{0}", ".+") + "$", text);
        }

        T Show<T>(ScopeNode node)
        {
            // Deselecting first makes the next Select a real change even when the node is already
            // selected; the result is cast through object to the view type the caller asks for.
            f.Host.Select(null);
            return (T)(object)f.Host.Select(node);
        }

        PrinterNode Printer(string name)
        {
            // Single throws unless exactly one printer node has that UNC path.
            return f.Conn.Children.OfType<PrinterNode>().Single(p => p.PrinterName == @"\\printserver\" + name);
        }

        FileShareFormView ShareView()
        {
            return Show<FileShareFormView>(f.Conn.Children.OfType<FileShareNode>().Single());
        }

        [Fact]
        public void StatusViewStartsStopsAndReloadsTheService()
        {
            var view = Show<StatusFormView>(f.Root);
            var c = (StatusFormControl)view.Control;
            // the state is read every second, the buttons follow it
            Action<string, bool> expect = (state, running) =>
            {
                Until(() => c.serviceStatusTextBox.Text == state);
                // Start is enabled only when stopped; stop and reload only when running.
                Assert.Equal(new object[] { state, !running, running, running },
                    new object[] { c.serviceStatusTextBox.Text, c.startButton.Enabled, c.stopButton.Enabled, c.reloadButton.Enabled });
            };
            view.StopService();
            expect("Stopped", false);
            view.StartService();
            expect("Running", true);
            // Waits until the service answers, so the reload command reaches a running service.
            f.WaitForService();
            view.ReloadService();
            // \s+ spans the line breaks from %newline, so the pattern requires the command line,
            // the config read and the connection line in that order.
            string log = Path.Combine(ServiceFixture.Dir, "CloudPrintingService.log"), reloaded = @"Command 128\s+Reading configuration file .*\s+Connection ln: LN " + f.Url;
            Until(() => Regex.IsMatch(File.ReadAllText(log), reloaded));
            // Until does not fail on timeout, so the match is asserted once more here.
            Assert.Matches(reloaded, File.ReadAllText(log));
        }

        [Fact]
        public void WithoutTheServiceTheConsoleSaysWhy()
        {
            // The registered content is kept so finally can write it back.
            string services = Path.Combine(ServiceFixture.Dir, "services.txt"), registered = File.ReadAllText(services);
            f.Root.StopService();
            try
            {
                Assert.Equal(string.Format(Resources.Error_ReloadService_message, "Service DorverenCloudPrinting is not running."), Closing(f.Root.ReloadService));
                // With services.txt empty, starting fails because the service is not registered.
                File.WriteAllText(services, "");
                Assert.Equal(string.Format(Resources.Error_StartService_message, "Service DorverenCloudPrinting is not registered in services.txt."), Closing(f.Root.StartService));

                var conn = Show<ConnectionFormView>(f.Conn);
                // With no service, each console action reports it: the connection test, the
                // printer upload, the printer status (Unknown) and the file share calls.
                Assert.Equal(string.Format(Resources.TestResult_failure, Resources.Error_CannotConnectToService), Closing(conn.TestConnection));
                AssertFormatted(Resources.Error_CannotUploadPrinters, Closing(conn.UploadPrinters));
                Assert.Equal(Resources.PrintQueueStatus_Unknown, Printer("Labels").PrintDestinationStatus);

                var share = ShareView();
                Assert.Equal(Resources.Error_CannotConnectToService, Closing(share.TestFileShare));
                Assert.Equal(Resources.Error_CannotConnectToService, Closing(() => share.ShowExecuteResult(share.ExecuteCommandInBackground(null, f.Temp, "true", "", 1))));
                // The file share command and retry actions report ServiceNotRunning_text, unlike
                // the direct background call above, which reports Error_CannotConnectToService.
                Assert.Equal(Resources.ServiceNotRunning_text, Closing(share.ExecuteCommand));
                Assert.Equal(Resources.ServiceNotRunning_text, Closing(share.RetryFailures));
                Assert.Equal(Resources.ServiceNotRunning_text, Closing(Show<DownloadFolderFormView>(f.Conn.Children.OfType<DownloadFolderNode>().Single()).TestFolders));
            }
            finally
            {
                // services.txt is restored before restarting, and the wait makes sure the next
                // test finds the service answering.
                File.WriteAllText(services, registered);
                f.Root.StartService();
                f.WaitForService();
            }
        }

        [Fact]
        public void TestConnectionAsksLNThroughTheService()
        {
            var view = Show<ConnectionFormView>(f.Conn);
            var c = (ConnectionFormControl)view.Control;
            Assert.Equal(Resources.TestResult_success, Closing(view.TestConnection));
            // Only the form field changes, and the test then fails, so the connection test uses
            // the values in the form.
            c.passwordTextBox.Text = "wrong";
            try
            {
                Assert.Equal(string.Format(Resources.TestResult_failure, "Wrong username/password"), Closing(view.TestConnection));
            }
            finally
            {
                // Restored so later tests using this view get the correct password.
                c.passwordTextBox.Text = "secret";
            }
        }

        [Fact]
        public void UploadPrintersCreatesTheQueuesInLNOnce()
        {
            var view = Show<ConnectionFormView>(f.Conn);
            var c = (ConnectionFormControl)view.Control;
            // PrintQueues.txt lists one queue per line with its name before the first '|'; the
            // upload is expected to report exactly these, in this order.
            var queues = File.ReadAllLines(Path.Combine(ServiceFixture.Dir, "PrintQueues.txt")).Select(line => line.Split('|')[0]).ToList();
            // A second LN server with a new, empty root has none of the queues yet, so the first
            // upload creates all of them and the second finds each one existing.
            c.baseURLTextBox.Text = ServiceFixture.StartLN(Path.Combine(f.Temp, "ln2"));
            try
            {
                Assert.Equal(string.Join(System.Environment.NewLine, queues.Select(q => "Created " + q)), Closing(view.UploadPrinters));
                Assert.Equal(string.Join(System.Environment.NewLine, queues.Select(q => "printqueues: record " + q + " already exists")), Closing(view.UploadPrinters));
            }
            finally
            {
                c.baseURLTextBox.Text = f.Url;
            }
        }

        [Fact]
        public void AddPrinterOffersLNPrintersNotYetConfigured()
        {
            string message = null;
            using (var client = new QueryClient())
            {
                // Uploads the printers so LN has queues to offer; they may already exist, so the
                // message is not checked.
                client.UploadPrinters(f.Conn.GetLnConnectionData(), ref message);
            }
            object[] offered = null;
            // Answer runs in place of showing the dialog: it waits until a worker has filled the
            // combo box, records what it offers, enters three paths and returns OK only if the
            // accept button ends up enabled.
            f.Host.SnapIn.Console.Answer = d =>
            {
                var dialog = (AddPrinterDialog)d;
                var ok = (Button)dialog.AcceptButton;
                Until(() => dialog.uncPathComboBox.Items.Count > 0);
                offered = dialog.uncPathComboBox.Items.Cast<object>().ToArray();
                // The paths are entered one after another, and only the last,
                // \\printserver\Office, stays in the box when the accept button's state is read.
                foreach (string path in new[] { @"\\printserver\Labels", @"\\printserver", @"\\printserver\Office" })
                {
                    dialog.uncPathComboBox.Text = path;
                }
                return ok.Enabled ? DialogResult.OK : DialogResult.Cancel;
            };
            try
            {
                // Lets the dialog's background callbacks run on this thread while Until waits
                // inside Answer.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                f.Host.RunAction(f.Conn, "AddPrinter");
            }
            finally
            {
                f.Host.SnapIn.Console.Answer = d => DialogResult.Cancel;
            }
            // Labels is already configured and so not offered; only LN queues not yet in the
            // connection appear.
            Assert.Equal(new[] { @"\\printserver\Office", @"\\printserver\Warehouse" }, offered);
            // Substring(14) strips the 14-character prefix "\\printserver\" ("printserver" is 11
            // characters, plus three backslashes); Gone is filtered out because another test may
            // have deleted it first.
            Assert.Equal(new[] { "Labels", "Office" }, f.Conn.Children.OfType<PrinterNode>().Select(p => p.PrinterName.Substring(14)).Where(n => n != "Gone"));
        }

        [Fact]
        public void PrinterViewShowsTheQueueStatusFromTheService()
        {
            var view = Show<PrinterFormView>(Printer("Labels"));
            var c = (PrinterFormControl)view.Control;
            // The queue status shown is the one the service reports for Labels.
            Assert.Equal("Paused", c.statusTextBox.Text);
            // Unchecking writes through to the node's IsEnabled at once, without any save step.
            c.enabledCheckBox.Checked = false;
            Assert.False(Printer("Labels").IsEnabled);
            c.enabledCheckBox.Checked = true;
            Assert.True(Printer("Labels").IsEnabled);
            // a queue the spooler does not list
            Assert.Equal(Resources.PrintQueueStatus_Unknown, Printer("Gone").PrintDestinationStatus);
            var gone = Printer("Gone");
            // Delete returns true once the node is removed from the connection.
            Assert.True(f.Host.Delete(gone));
            Assert.DoesNotContain(gone, f.Conn.Children);
        }

        [Fact]
        public void FileShareViewTestsTheShareAndRetriesItsFailures()
        {
            string failures = Path.Combine(f.Temp, "share", "failures");
            File.WriteAllText(Path.Combine(failures, "a.pdf"), "a");
            File.WriteAllText(Path.Combine(failures, "b.pdf"), "b");
            var view = ShareView();
            var c = (FileShareFormControl)view.Control;
            // Two failed files give the plural label formatted with 2.
            Assert.Equal(string.Format(Resources.FailuresLabel_multi, 2), c.failuresLabel.Text);
            Assert.Equal(Resources.TestFileShare_available, Closing(view.TestFileShare));

            c.commandTextBox.Text = "test";
            c.argumentsTextBox.Text = "-f";
            // Each failed file is passed last to "test -f", which succeeds because it exists, and
            // after the retry the failures folder is empty.
            Assert.Equal(string.Format(Resources.RetryResult_text, 2, 2, 0), Closing(view.RetryFailures));
            Assert.Empty(Directory.GetFiles(failures));
            Assert.Equal(Resources.FailuresLabel_zero, c.failuresLabel.Text);
        }

        [Fact]
        public void CommandResultsFollowTheServiceAnswer()
        {
            var view = ShareView();
            string file = Path.Combine(f.Temp, "share", "job.pdf");
            File.WriteAllText(file, "");
            // Runs a command in the background on job.pdf and returns the text of the message box
            // showing its result.
            Func<string, string, string> run = (command, arguments) => Closing(() => view.ShowExecuteResult(view.ExecuteCommandInBackground(null, file, command, arguments, 1)));
            // the file's path comes last: "echo hi <file>" prints it and exits with 0, "test -d <file>" exits with 1
            string success = string.Format(Resources.CommandResult_success, string.Format(Resources.CommandResult_exitcode, 0), "hi " + file);
            Assert.Equal(success, run("echo", "hi"));
            Assert.Equal(string.Format(Resources.CommandResult_exitcode, 1), run("test", "-d"));
            // A program that does not exist under Temp yields the error message, whose {0} part
            // varies.
            AssertFormatted(Resources.CommandResult_error, run(Path.Combine(f.Temp, "none"), ""));
            // The timeout text is checked with a CommandStatus built by hand, so no command has to
            // run out its time.
            Assert.Equal(Resources.CommandResult_timeout, Closing(() => view.ShowExecuteResult(new CommandStatus { TimeoutOccurred = true })));
            var c = (FileShareFormControl)view.Control;
            c.deleteAfterCommandCheckbox.Checked = true;
            // With delete-after-command checked, the success text is followed by a newline and
            // CommandResult_skipDelete.
            Assert.Equal(success + "\n" + Resources.CommandResult_skipDelete, run("echo", "hi"));
            c.deleteAfterCommandCheckbox.Checked = false;
        }

        [Fact]
        public void TestFoldersChecksLocalAndLNFoldersThroughTheService()
        {
            var view = Show<DownloadFolderFormView>(f.Conn.Children.OfType<DownloadFolderNode>().Single());
            // The reader returns null until the dialog's cursor is back to Default, meaning the
            // checks are done, then reads the three text boxes by name, searching all nested
            // controls.
            string texts = Closing(view.TestFolders, d => d.Cursor == Cursors.Default
                ? string.Join("|", new[] { "sourceTextBox", "targetTextBox", "archiveTextBox" }.Select(name => d.Controls.Find(name, true)[0].Text)) : null);
            // source and archive in LN, target local
            Assert.Equal(string.Join("|", Resources.TestFolderStatus_OK, Resources.TestFolderStatus_OK, Resources.TestFolderStatus_notExist), texts);
        }

        [Fact]
        public void FolderCallsAreAnsweredByTheService()
        {
            var data = f.Conn.GetLnConnectionData();
            string local = Path.Combine(f.Temp, "q", "new");
            using (var client = new QueryClient())
            {
                Assert.True(client.CreateFolder(local));
                // Creating a folder that already exists returns false.
                Assert.False(client.CreateFolder(local));
                Assert.Equal(new[] { "new" }, client.ListFolders(Path.Combine(f.Temp, "q")));
                Assert.True(client.CreateRemoteFolder(data, "out/new"));
                Assert.False(client.CreateRemoteFolder(data, "out/new"));
                Assert.Equal(new[] { "new" }, client.ListRemoteFolders(data, "out"));
                foreach (var status in new[] { client.CheckFolder(local), client.CheckRemoteFolder(data, "out/new") })
                {
                    Assert.True(status.Exists && status.IsWritable && !status.IsUnknown);
                }
                // Missing folders are a definite answer: Exists, IsWritable and IsUnknown are all
                // false.
                foreach (var status in new[] { client.CheckFolder(local + "x"), client.CheckRemoteFolder(data, "out/x") })
                {
                    Assert.False(status.Exists || status.IsWritable || status.IsUnknown);
                }
                // An empty path gives an unknown status.
                Assert.True(client.CheckFolder("").IsUnknown);
                // LN refuses the connection: unknown, the library is not to blame
                data.EncryptedPassword = PasswordEncryption.getEncryptionPassword("wrong");
                var refused = client.CheckRemoteFolder(data, "out/new");
                // LibraryUnavailable stays false when LN refuses the login.
                Assert.True(refused.IsUnknown && !refused.LibraryUnavailable);
            }
        }
    }
}
