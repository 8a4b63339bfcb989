/*
 * Drives the cloud printing snap-in end to end inside a SnapInHost, then reads the files back to
 * check what it saved. Each test writes a configuration XML, and sometimes a log4net config, into
 * the assembly's folder and opens the host. It then acts on nodes, views, actions and modal forms.
 * Open sends every console prompt through one Answer callback: message boxes are recorded in asked
 * and get answer, and any other form goes to dialog. Dispose runs after each test and is also
 * called mid-test; it closes the host with No to any remaining question and deletes both files, so
 * no test sees another's state. Click and Modal are internal so other test classes can press
 * buttons and answer modally shown forms the same way.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Dorveren.Cloud.Printing.UI.Properties;
using Microsoft.ManagementConsole;
using Microsoft.ManagementConsole.Advanced;
using Microsoft.Win32;
using Xunit;

namespace Dorveren.Cloud.Printing.UI.Tests
{
    /// <summary>
    /// The console's local jobs, through the snap-in in the console's host.
    /// </summary>
    public class ConsoleJobsTests : IDisposable
    {
        /// <summary>
        /// The folder of the snap-in's assembly, from its escaped code base turned into a local
        /// path; the configuration and log config files the tests write go here.
        /// </summary>
        static readonly string Dir = Path.GetDirectoryName(new Uri(typeof(CloudPrintingSnapIn).Assembly.EscapedCodeBase).LocalPath);
        static readonly string ConfigFile = Path.Combine(Dir, "CloudPrintingConfig.xml"), LogConfig = Path.Combine(Dir, "log4net.config");
        /// <summary>
        /// Set only by Open; Dispose checks host for null so a test that never opened still deletes
        /// the files.
        /// </summary>
        SnapInHost host;
        CloudPrintingRootNode root;
        /// <summary>The questions asked, the answer they get, and the answer to the console's forms.</summary>
        List<string> asked = new List<string>();
        /// <summary>
        /// Answer to every message box; the default No declines the unsaved-changes prompts, so
        /// their changes are discarded.
        /// </summary>
        DialogResult answer = DialogResult.No;
        /// <summary>
        /// The default gives Cancel without touching the form, so a dialog a test does not expect
        /// adds nothing.
        /// </summary>
        Func<Form, DialogResult> dialog = f => DialogResult.Cancel;

        void Open(string connections)
        {
            // With null the file on disk is left as it is, which after Dispose means no file at
            // all; an empty string still writes an empty cloudPrinting element with no
            // connections.
            if (connections != null)
            {
                File.WriteAllText(ConfigFile, "<cloudPrinting>" + connections + "</cloudPrinting>");
            }
            host = new SnapInHost(typeof(CloudPrintingSnapIn));
            root = (CloudPrintingRootNode)host.SnapIn.RootNode;
            // Set after the host exists; each prompt arrives here as either message box parameters
            // or the form itself.
            host.SnapIn.Console.Answer = d =>
            {
                // Anything that is not a message box is treated as a form and cast to Form.
                var question = d as MessageBoxParameters;
                if (question == null)
                {
                    return dialog((Form)d);
                }
                asked.Add(question.Text);
                return answer;
            };
        }

        public void Dispose()
        {
            if (host != null)
            {
                // Reset to No so the prompts raised while closing discard, rather than save,
                // whatever the test left unsaved.
                answer = DialogResult.No;
                host.Close();
                // After the root node is disposed, the first test checks that its StatusChanged
                // field is null.
                root.Dispose();
            }
            // File.Delete does not throw when the file is missing, so this also works after a test
            // that wrote no files.
            File.Delete(ConfigFile);
            File.Delete(LogConfig);
        }

        static void WriteLogConfig(string file, string size)
        {
            // A minimal RollingFile appender with the given file and size, 10 backups and level
            // INFO; a size of "10MB" is shown in the logging form as 10 with the MB unit checked.
            File.WriteAllText(LogConfig, "<log4net><appender name='RollingFile'><file value='" + file + "'/><maximumFileSize value='" + size
                + "'/><maxSizeRollBackups value='10'/></appender><root><level value='INFO'/></root></log4net>");
        }

        static string[] Names(ScopeNode node)
        {
            // Display names carry the status suffix, such as "a Enabled".
            return node.Children.Select(c => c.DisplayName).ToArray();
        }

        static XmlElement Saved(string xpath)
        {
            var doc = new XmlDocument();
            doc.Load(ConfigFile);
            // The cast of a null result gives null, so a missing element yields null rather than
            // throwing.
            return (XmlElement)doc.SelectSingleNode(xpath);
        }

        static string[] Attributes(XmlElement e, params string[] names)
        {
            // GetAttribute gives "" for an attribute that is absent.
            return names.Select(e.GetAttribute).ToArray();
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; indexing [0] throws when no control has that name.
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A user's click: the control's OnClick (a check box toggles, then raises Click).
        /// </summary>
        internal static void Click(Control control)
        {
            // OnClick is protected, so it is reached by reflection.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action; the answer gets the modal form it shows, and closes it.
        /// </summary>
        internal static void Modal(System.Action action, Action<Form> answer)
        {
            // A Windows Forms timer ticks through the message loop, which the modal form's own
            // loop keeps pumping while action blocks; every 50 ms it looks for the most recently
            // opened modal form.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    if (form != null)
                    {
                        // Stopped before answering, so the answer runs once only; if no modal form
                        // ever appears, answer is never called and the timer is disposed with the
                        // using block.
                        timer.Stop();
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }
        }

        /// <summary>
        /// Runs the action while a folder stands where the file should be, so it cannot be written.
        /// </summary>
        static void Unwritable(string file, System.Action action)
        {
            // The file is deleted first so a directory can be created at its path;
            // Directory.Delete in finally removes it again, as long as it is still empty.
            File.Delete(file);
            Directory.CreateDirectory(file);
            try
            {
                action();
            }
            finally
            {
                Directory.Delete(file);
            }
        }

        [Fact]
        public void OpeningListsTheConnectionsAndTheStatusOfTheService()
        {
            // The relative log file name is shown in the status view exactly as written.
            WriteLogConfig("svc.log", "1MB");
            Open("<connection name='a'/><connection name='b' enabled='false'/>");
            // A connection without an enabled attribute shows as Enabled.
            Assert.Equal(new[] { "a Enabled", "b Disabled" }, Names(root));
            // The service is not running here, so its status reads Stopped.
            var c = (StatusFormControl)host.Select(root).Control;
            Assert.Equal(new[] { "Dorveren Cloud Printing", "Stopped", "svc.log" },
                new[] { c.serviceNameTextBox.Text, c.serviceStatusTextBox.Text, c.logfileTextBox.Text });
            Assert.Contains(CloudPrintingSnapIn.GetActualVersionString(), Find<Label>(c, "versionLabel").Text);

            // no configuration file: an empty tree
            Dispose();
            // the closed console's status view no longer listens to the root node
            Assert.Null(typeof(CloudPrintingRootNode).GetField("StatusChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(root));
            // Dispose has deleted the configuration file and null writes none, so the tree starts
            // empty.
            Open(null);
            Assert.Empty(root.Children);
        }

        [Fact]
        public void ViewLogFileCreatesItEmptyWhenMissing()
        {
            // Removed first so the click itself has to create the file.
            string log = Path.Combine(Dir, "view.log");
            File.Delete(log);
            WriteLogConfig("view.log", "1MB");
            Open("");
            // Mono hands no document to the desktop's opener: Process.Start throws there
            Record.Exception(() => Click(((StatusFormControl)host.Select(root).Control).viewButton));
            // FileInfo.Length throws when the file does not exist, so this also checks that it was
            // created.
            Assert.Equal(0, new FileInfo(log).Length);
            File.Delete(log);
        }

        [Fact]
        public void ConfigureLoggingWritesOnOkAndRereadsOnCancel()
        {
            WriteLogConfig("a.log", "10MB");
            Open("");
            var c = (StatusFormControl)host.Select(root).Control;
            string shown = null;
            // shown records the form's starting values: "10" and True mean the 10MB limit is split
            // into the number and the MB unit.
            Modal(() => Click(c.configureButton), f =>
            {
                shown = Find<TextBox>(f, "maxSizeTextBox").Text + Find<RadioButton>(f, "mbRadioButton").Checked;
                // Index 3 is written as level WARN; the kB unit with 512 gives "512KB".
                Find<ComboBox>(f, "levelComboBox").SelectedIndex = 3;
                Find<RadioButton>(f, "kbRadioButton").Checked = true;
                Find<TextBox>(f, "maxSizeTextBox").Text = "512";
                Find<NumericUpDown>(f, "backupNumberUpDown").Value = 4;
                Find<TextBox>(f, "fileLocationTextBox").Text = "b.log";
                Click(f.AcceptButton as Button);
            });
            Assert.Equal("10True", shown);
            // Reads the level, file, maximum size and backup count back from the log config on
            // each call.
            Func<string[]> written = () =>
            {
                var doc = new XmlDocument();
                doc.Load(LogConfig);
                return new[] { "//root/level", "//file", "//maximumFileSize", "//maxSizeRollBackups" }
                    .Select(x => ((XmlElement)doc.SelectSingleNode(x)).GetAttribute("value")).ToArray();
            };
            Assert.Equal(new[] { "WARN", "b.log", "512KB", "4" }, written());
            Assert.Equal("b.log", c.logfileTextBox.Text);

            // Cancel writes nothing: the level at index 5 and c.log are dropped, and the status
            // view keeps b.log.
            Modal(() => Click(c.configureButton), f =>
            {
                Find<ComboBox>(f, "levelComboBox").SelectedIndex = 5;
                Find<TextBox>(f, "fileLocationTextBox").Text = "c.log";
                Click(f.CancelButton as Button);
            });
            Assert.Equal(new[] { "WARN", "b.log", "512KB", "4" }, written());
            Assert.Equal("b.log", c.logfileTextBox.Text);

            // a file that cannot be written: the user is told
            Unwritable(LogConfig, () => Modal(() => Click(c.configureButton), f => Click(f.AcceptButton as Button)));
            ServiceJobsTests.AssertFormatted(Resources.Error_SaveSettings_message, Assert.Single(asked));
        }

        [Fact]
        public void AddConnectionNeedsANameAndMarksTheConfigurationModified()
        {
            Open("<connection name='a'/>");
            var ok = new List<bool>();
            // One run with Cancel and one with OK; each run records whether OK is enabled before
            // and after a name is typed.
            foreach (var result in new[] { DialogResult.Cancel, DialogResult.OK })
            {
                dialog = f =>
                {
                    var d = (AddConnectionDialog)f;
                    ok.Add(((Button)d.AcceptButton).Enabled);
                    d.ConnectionIDTextBox.Text = "new";
                    ok.Add(((Button)d.AcceptButton).Enabled);
                    return result;
                };
                host.RunAction(root, "AddConnection");
            }
            // Empty name: OK disabled; after typing "new": enabled, in both runs.
            Assert.Equal(new[] { false, true, false, true }, ok);
            // Only the OK run added a connection.
            Assert.Equal(new[] { "a Enabled", "new Enabled" }, Names(root));
            Assert.True(host.SnapIn.IsModified);
        }

        [Fact]
        public void ConnectionSettingsAreSavedAndReverted()
        {
            // A Basic connection with a username and base URL, whose values fill the view.
            Open("<connection name='c'><itemRetriever><lnConnection><authenticationType>Basic</authenticationType><username>u</username>"
                + "<baseURL>http://localhost:8312</baseURL></lnConnection></itemRetriever></connection>");
            var conn = (ConnectionNode)root.Children[0];
            var view = (ConnectionFormView)host.Select(conn);
            var c = (ConnectionFormControl)view.Control;
            Assert.Equal(new[] { "u", "http://localhost:8312" }, new[] { c.usernameTextBox.Text, c.baseURLTextBox.Text });
            c.usernameTextBox.Text = "v";
            c.environmentTextBox.Text = "prod";
            // Clearing enabled renames the node to Disabled at once, before anything is saved.
            c.enabledCheckBox.Checked = false;
            c.allPrintersCheckBox.Checked = true;
            c.pollingIntervalUpDown.Value = 90;
            c.keepOpenCheckBox.Checked = true;
            Assert.True(host.SnapIn.IsModified);
            Assert.Equal("c Disabled", conn.DisplayName);
            // Saving writes the file and clears the modified flag.
            Click(Find<Button>(c, "saveButton"));
            Assert.False(host.SnapIn.IsModified);
            var saved = Saved("//connection");
            // Booleans and numbers are written as lowercase attribute strings.
            Assert.Equal(new[] { "false", "true", "90", "true" }, Attributes(saved, "enabled", "allPrinters", "pollingInterval", "keepOpen"));
            Assert.Equal(new[] { "v", "prod" }, new[] { "//username", "//environment" }.Select(x => saved.SelectSingleNode(x).InnerText));

            c.usernameTextBox.Text = "w";
            // Revert reloads the saved values, so the unsaved "w" is replaced by "v".
            Click(Find<Button>(c, "revertButton"));
            Assert.Equal("v", c.usernameTextBox.Text);
            Assert.False(host.SnapIn.IsModified);

            // OAuth2: the .ionapi file's URL and tenant; another tenant than dorveren locks the environment
            c.authenticationTypeComboBox.SelectedItem = "OAuth2";
            string ionapi = Path.Combine(Path.GetTempPath(), "console.ionapi");
            // ValidateIonapiFile fills the file, URL and tenant fields from the JSON's ti and iu;
            // only the first tenant leaves the environment field enabled.
            foreach (string tenant in new[] { "DORVEREN", "ACME" })
            {
                File.WriteAllText(ionapi, "{\"ti\":\"" + tenant + "\",\"iu\":\"https://ion.example\"}");
                view.ValidateIonapiFile(ionapi);
                Assert.Equal(new[] { ionapi, "https://ion.example", tenant }, new[] { c.ionapiFileTextBox.Text, c.urlTextBox.Text, c.tenantIDTextBox.Text });
                Assert.Equal(tenant == "DORVEREN", c.environmentTextBox.Enabled);
            }
            // After the second tenant the environment field is empty, so the earlier "prod" was
            // cleared.
            Assert.Equal("", c.environmentTextBox.Text);
            File.Delete(ionapi);

            // a running service is asked to reload
            // (the service control stand-in reads a service as running while the process in its pid file lives)
            string pid = Path.Combine(Dir, "DorverenCloudPrinting.pid"), commands = Path.Combine(Dir, "DorverenCloudPrinting.commands");
            // Deleted so the commands file can only hold what this save writes.
            File.Delete(commands);
            File.WriteAllText(pid, Process.GetCurrentProcess().Id.ToString());
            // Yes to the reload question, so the reload is written to the commands file.
            answer = DialogResult.Yes;
            Click(Find<Button>(c, "saveButton"));
            File.Delete(pid);
            Assert.Equal(new[] { Resources.Question_reload }, asked);
            Assert.Equal("128", File.ReadAllText(commands).Trim());
            File.Delete(commands);
            // After the switch to OAuth2, the saved lnConnection keeps only these three elements;
            // the Basic username and base URL are gone.
            Assert.Equal(new[] { "authenticationType", "ionapiJson", "ionapiFile" },
                Saved("//lnConnection").ChildNodes.Cast<XmlNode>().Select(n => n.Name));
        }

        [Fact]
        public void RenamedAndDeletedConnectionsAreSaved()
        {
            Open("<connection name='a'/><connection name='b'/>");
            // Rename takes the display name with its suffix; only "z" is stored as the name.
            Assert.True(host.Rename(root.Children[0], "z Enabled"));
            Assert.True(host.Delete(root.Children[1]));
            Assert.Equal(new[] { "z Enabled" }, Names(root));
            host.RunAction(root, "SaveConfig");
            // Only the renamed connection remains under the root element.
            Assert.Equal(new[] { "z" }, Saved("/cloudPrinting").ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("name")));

            // a file that cannot be written: the user is told, and the changes stay unsaved
            Unwritable(ConfigFile, () =>
            {
                // Renamed inside Unwritable so the save fails, and the snap-in stays modified.
                host.Rename(root.Children[0], "y Enabled");
                host.RunAction(root, "SaveConfig");
            });
            ServiceJobsTests.AssertFormatted(Resources.Error_SaveSettings_message, Assert.Single(asked));
            Assert.True(host.SnapIn.IsModified);
        }

        [Fact]
        public void AddFileShareAddsItAfterThePrinters()
        {
            // One printer and one download folder, so the new share's position between them is
            // visible.
            Open(@"<connection name='c'><printer path='\\s\p'/><downloadFolder name='d'/></connection>");
            var conn = root.Children[0];
            // Expand creates the connection's child nodes, which the name checks read.
            host.Expand(conn);
            string share = Path.Combine(Path.GetTempPath(), "share");
            dialog = f =>
            {
                var d = (AddFileShareDialog)f;
                d.uncPathText.Text = share;
                d.overwriteExistingCheckBox.Checked = false;
                return DialogResult.OK;
            };
            host.RunAction(conn, "AddFileShare");
            // The share comes after the printer and before the folder.
            Assert.Equal(new[] { @"\\s\p Enabled", share + " Enabled", "d Disabled" }, Names(conn));
            Assert.True(host.SnapIn.IsModified);
            host.RunAction(conn, "SaveConfig");
            // The cleared overwrite box is saved as overwriteExisting="false".
            Assert.Equal("false", Saved("//fileShare[@path='" + share + "']").GetAttribute("overwriteExisting"));
        }

        [Fact]
        public void AddedFoldersStartDisabledWithArchiveAndOverwrite()
        {
            Open("<connection name='c'><uploadFolder name='b'/></connection>");
            var conn = root.Children[0];
            host.Expand(conn);
            // the second add first saves the first
            answer = DialogResult.Yes;
            // Each pair names the action tag and the folder name its dialog is given.
            foreach (var add in new[] { new { tag = "AddDownloadFolder", name = "c" }, new { tag = "AddUploadFolder", name = "a" } })
            {
                dialog = f =>
                {
                    ((AddTransferFolderDialog)f).nameTextBox.Text = add.name;
                    return DialogResult.OK;
                };
                host.RunAction(conn, add.tag);
            }
            // The folders are ordered by name, whatever their kind or the order they were added
            // in.
            Assert.Equal(new[] { "a Disabled", "b Disabled", "c Disabled" }, Names(conn));
            Assert.True(host.SnapIn.IsModified);
            host.RunAction(conn, "SaveConfig");
            foreach (string folder in new[] { "downloadFolder[@name='c']", "uploadFolder[@name='a']" })
            {
                // Both added folders are saved disabled, with archive and overwrite on.
                Assert.Equal(new[] { "false", "true", "true" }, Attributes(Saved("//" + folder), "enabled", "archive", "overwrite"));
            }
        }

        [Fact]
        public void FolderViewsValidateAndSaveAndFoldersAreRenamedAndDeleted()
        {
            Open("<connection name='c'><downloadFolder name='d' enabled='true'><source>out/a</source><target>/tmp/in</target></downloadFolder>"
                + "<uploadFolder name='u'><source>/tmp/s</source><target>in/s</target></uploadFolder></connection>");
            var conn = root.Children[0];
            host.Expand(conn);
            var c = (DownloadFolderFormControl)host.Select(conn.Children[0]).Control;
            Assert.Equal("out/a/tmp/in", c.sourceTextBox.Text + c.targetTextBox.Text);
            c.sourceTextBox.Text = "out/b";
            c.archiveCheckBox.Checked = true;
            // An archive equal to the source apart from letter case is rejected as wrong.
            c.archiveTextBox.Text = "OUT/B";
            Assert.Equal(Resources.TestFolderStatus_wrongArchive, c.errorProvider.GetError(c.archiveTextBox));
            // A relative local target is invalid.
            c.targetTextBox.Text = "rel";
            Assert.Equal(string.Format(Resources.Validation_invalid_local_path, "rel"), c.errorProvider.GetError(c.targetTextBox));
            // While an error stands, the enabled box cannot be used.
            Assert.False(c.enabledCheckBox.Enabled);
            c.archiveTextBox.Text = "out/arc";
            c.targetTextBox.Text = "/tmp/in2";
            Assert.Equal("", c.errorProvider.GetError(c.archiveTextBox) + c.errorProvider.GetError(c.targetTextBox));
            Assert.True(c.enabledCheckBox.Enabled);
            // Clicking toggles enabled from true to false, so the node now shows Disabled.
            Click(c.enabledCheckBox);
            c.overwriteCheckBox.Checked = true;
            Assert.Equal("d Disabled", conn.Children[0].DisplayName);

            // leaving the view saves
            answer = DialogResult.Yes;
            // Selecting the upload folder leaves the edited download view; the Yes answer saves
            // its edits.
            var u = (UploadFolderFormControl)host.Select(conn.Children[1]).Control;
            // An LN path with a leading slash is invalid.
            u.targetTextBox.Text = "/in";
            Assert.Equal(string.Format(Resources.Validation_invalid_LN_path, "/in"), u.errorProvider.GetError(u.targetTextBox));
            u.targetTextBox.Text = "in/t";
            Click(u.saveButton);
            var saved = Saved("//downloadFolder");
            Assert.Equal(new[] { "d", "false", "true", "true" }, Attributes(saved, "name", "enabled", "archive", "overwrite"));
            // saved[n] picks each child element by name.
            Assert.Equal(new[] { "out/b", "/tmp/in2", "out/arc" }, new[] { "source", "target", "archive" }.Select(n => saved[n].InnerText));
            Assert.Equal("in/t", Saved("//uploadFolder/target").InnerText);

            // rename to a free name only, delete
            Assert.False(host.Rename(conn.Children[0], "u Disabled"));
            Assert.True(host.Rename(conn.Children[0], "e Disabled"));
            Assert.True(host.Delete(conn.Children[1]));
            Assert.Equal(new[] { "e Disabled" }, Names(conn));
            host.RunAction(conn, "SaveConfig");
            // With the upload folder deleted, the connection's last child is the renamed download
            // folder.
            Assert.Equal("e", Saved("//connection").LastChild.Attributes["name"].Value);
            Assert.Null(Saved("//uploadFolder"));
        }

        [Fact]
        public void SaveAndRevertOnEveryNodeAndTheUnsavedChangesPrompts()
        {
            Open("<connection name='c'><printer path='/p'/><fileShare path='/tmp'/><downloadFolder name='d'/><uploadFolder name='u'/></connection>");
            // Expands the connection before listing, so its children exist; the list is root,
            // connection, printer, file share, download and upload folder.
            Func<ScopeNode[]> nodes = () =>
            {
                host.Expand(root.Children[0]);
                return new ScopeNode[] { root, root.Children[0] }.Concat(root.Children[0].Children).ToArray();
            };
            // Each node's Revert and SaveConfig act on the whole configuration, whichever node
            // runs them.
            for (int i = 0; i < 6; i++)
            {
                string name = Saved("//connection").GetAttribute("name");
                // An unsaved rename that Revert must undo.
                host.Rename(root.Children[0], "x");
                host.RunAction(nodes()[i], "Revert");
                Assert.Equal(new[] { name + " Enabled" }, Names(root));
                host.Rename(root.Children[0], "s" + i);
                host.RunAction(nodes()[i], "SaveConfig");
                Assert.Equal("s" + i, Saved("//connection").GetAttribute("name"));
                Assert.False(host.SnapIn.IsModified);
            }

            // before adding a connection: No discards the changes
            host.Rename(root.Children[0], "x");
            // With the default No, AddConnection's prompt discards the rename, and the dialog's
            // Cancel adds nothing, so the name stays s5.
            host.RunAction(root, "AddConnection");
            Assert.Equal(new[] { "s5 Enabled" }, Names(root));
            // before adding a folder: Yes saves them
            answer = DialogResult.Yes;
            host.Rename(root.Children[0], "y");
            // With Yes, the rename to "y" is saved before the folder dialog, which is then
            // cancelled.
            host.RunAction(root.Children[0], "AddDownloadFolder");
            Assert.Equal("y", Saved("//connection").GetAttribute("name"));
            // when leaving a view
            var c = (ConnectionFormControl)host.Select(root.Children[0]).Control;
            c.commandTextBox.Text = "cmd";
            // Leaving the connection view saves the command.
            host.Select(root);
            Assert.Equal("cmd", Saved("//command").InnerText);
            // when the console closes
            host.Rename(root.Children[0], "z");
            host.Close();
            Assert.Equal("z", Saved("//connection").GetAttribute("name"));
            // Four save prompts: adding a connection, adding a folder, leaving the view and
            // closing.
            Assert.Equal(4, asked.Count(q => q == Resources.Question_save));
        }

        [Fact]
        public void InstallUtilRegistersTheSnapInAndTheConsoleStoresItsVersion()
        {
            // installutil takes a rooted path for an option: the assembly is named from its folder
            Action<string> installutil = args =>
            {
                // Runs installutil through mono in the assembly's folder, so the bare DLL name
                // resolves; args comes before the DLL name.
                var info = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + args + "Dorveren.Cloud.Printing.UI.dll")
                    { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Dir };
                using (var p = Process.Start(info))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    // The tool's output becomes the failure message.
                    Assert.True(p.ExitCode == 0, output);
                }
            };
            installutil("");
            try
            {
                Open("");
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MMC\SnapIns\FX:{6AE47092-4BD5-4D50-B2E9-0D5966D7B18E}"))
                {
                    Assert.Equal(new object[] { "Dorveren Cloud Printing", CloudPrintingSnapIn.GetActualVersionString() },
                        new[] { key.GetValue("NameString"), key.GetValue("Version") });
                }
            }
            finally
            {
                // Always uninstalls, even when an assertion fails.
                installutil("/u ");
            }
        }
    }
}
