/*
 * xUnit tests for the snap-in's connection settings. They cover reading a connection element into
 * a ConnectionNode and writing it back with SaveToXml, the NodeUtils display-name helpers, and
 * rename and delete run through a hosted snap-in. Load builds a node from an XML string, and Names
 * reduces a saved element's children to short strings so their order can be compared.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ManagementConsole;
using Xunit;

// The snap-in's tests share the files beside the snap-in (CloudPrintingConfig.xml, log4net.config).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorveren.Cloud.Printing.UI.Tests
{
    public class ConnectionConfigTests
    {
        /// <summary>
        /// Parses the string into a new XmlDocument and wraps its root element. A malformed string
        /// throws XmlException from LoadXml before any node is built.
        /// </summary>
        internal static ConnectionNode Load(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return new ConnectionNode(doc.DocumentElement);
        }

        /// <summary>
        /// Joins each child's element name with its path and name attributes. An absent attribute
        /// adds an empty string, so &lt;fileShare path='/s'/&gt; gives "fileShare/s" and
        /// &lt;printer/&gt; gives "printer". Cast throws if a child is not an element.
        /// </summary>
        static string[] Names(XmlNode e)
        {
            return e.ChildNodes.Cast<XmlElement>().Select(c => c.Name + c.GetAttribute("path") + c.GetAttribute("name")).ToArray();
        }

        [Fact]
        public void BasicConnectionIsReadAndWrittenBackWithItsPasswordEncrypted()
        {
            // The input mixes casings ('FALSE', 'True'), puts printers and folders out of order,
            // and includes one printer with no path.
            var node = Load("<connection name='c1' enabled='FALSE' allPrinters='True' pollingInterval='30' keepOpen='true'>"
                + "<itemRetriever><lnConnection><username>u</username><baseURL>http://localhost:8312</baseURL>"
                + "<environment>env</environment><command>cmd</command></lnConnection></itemRetriever>"
                + "<uploadFolder name='b'/><printer path='p2'/><downloadFolder name='a'/><fileShare path='/s'/><printer path='p1'/><printer/></connection>");
            // A disabled connection shows its name followed by " Disabled".
            Assert.Equal("c1 Disabled", node.DisplayName);
            Assert.False(node.IsEnabled);
            Assert.True(node.UseAllPrinters && node.KeepOpen);
            Assert.Equal(30, node.PollingInterval);
            Assert.Equal(new[] { "u", "http://localhost:8312", "env", "cmd" }, new[] { node.Username, node.BaseURL, node.Environment, node.Command });
            // The input has no password element, so Password reads as null.
            Assert.Null(node.Password);

            node.Password = "s3cret";
            // Saving also drops the printer with no path: the expected names below have no bare
            // "printer" entry.
            var saved = (XmlElement)node.SaveToXml();
            string stored = saved.SelectSingleNode("itemRetriever/lnConnection/password").InnerText;
            // The stored text differs from the plain password and equals the EncryptedPassword
            // sent in the connection data, so both carry the same encrypted form.
            Assert.NotEqual("s3cret", stored);
            Assert.Equal(stored, node.GetLnConnectionData().EncryptedPassword);
            // The attributes are written back in lower case whatever casing they were read with.
            Assert.Equal("false", saved.GetAttribute("enabled"));
            Assert.Equal("true", saved.GetAttribute("allPrinters"));
            Assert.Equal("30", saved.GetAttribute("pollingInterval"));
            // printers, then shares, then download and upload folders together, each sorted
            Assert.Equal(new[] { "itemRetriever", "printerp1", "printerp2", "fileShare/s", "downloadFoldera", "uploadFolderb" }, Names(saved));

            var reread = Load(saved.OuterXml);
            // Reading the saved XML decrypts the password back to the text that was set.
            Assert.Equal("s3cret", reread.Password);
            Assert.Equal("cmd", reread.Command);
            Assert.False(reread.IsEnabled);
        }

        [Fact]
        public void OAuth2ConnectionKeepsOnlyIonapiAndEnvironment()
        {
            // The input has an unparsable pollingInterval ('x'), keepOpen 'yes' and no enabled
            // attribute.
            var node = Load("<connection name='c2' pollingInterval='x' keepOpen='yes'><itemRetriever type='My.Retriever'><lnConnection>"
                + "<authenticationType>OAuth2</authenticationType><ionapiJson>{}</ionapiJson><ionapiFile>a.ionapi</ionapiFile>"
                + "<environment>env</environment><username>u</username><baseURL>b</baseURL></lnConnection></itemRetriever></connection>");
            Assert.Equal("c2 Enabled", node.DisplayName);
            // 'x' falls back to 60, and 'yes' is read as false, not true.
            Assert.Equal(60, node.PollingInterval);
            Assert.False(node.KeepOpen || node.UseAllPrinters);

            var saved = (XmlElement)node.SaveToXml();
            Assert.Equal("My.Retriever", ((XmlElement)saved.FirstChild).GetAttribute("type"));
            // For OAuth2 only these four lnConnection children are written, in this order;
            // username and baseURL are dropped.
            Assert.Equal(new[] { "authenticationType", "ionapiJson", "ionapiFile", "environment" },
                saved.SelectSingleNode("itemRetriever/lnConnection").ChildNodes.Cast<XmlNode>().Select(n => n.Name));
            // With enabled true and keepOpen and allPrinters false, none of the three attributes
            // is written, while pollingInterval is written as the 60 it fell back to.
            Assert.False(saved.HasAttribute("enabled") || saved.HasAttribute("keepOpen") || saved.HasAttribute("allPrinters"));
            Assert.Equal("60", saved.GetAttribute("pollingInterval"));
        }

        [Fact]
        public void RenameKeepsTheBareNameAndDeleteRemovesOnlyThatConnection()
        {
            // GetDisplayName adds a state suffix and GetBareName strips it for either state. The
            // space in "a b" shows that only the suffix is removed, and a name with no suffix
            // comes back unchanged.
            Assert.Equal("a b", NodeUtils.GetBareName(NodeUtils.GetDisplayName("a b", false)));
            Assert.Equal("a b", NodeUtils.GetBareName(NodeUtils.GetDisplayName("a b", true)));
            Assert.Equal("plain", NodeUtils.GetBareName("plain"));

            // Hosts the real snap-in. Its root node is disposed in the finally block even when an
            // assertion fails.
            var host = new SnapInHost(typeof(CloudPrintingSnapIn));
            var root = (CloudPrintingRootNode)host.SnapIn.RootNode;
            try
            {
                foreach (string name in new[] { "keep", "gone" })
                {
                    // Answers every dialog the console shows. The add dialog gets the name for
                    // this pass and OK, so each pass of the loop adds one connection.
                    host.SnapIn.Console.Answer = d =>
                    {
                        var dialog = d as AddConnectionDialog;
                        if (dialog == null)
                        {
                            return DialogResult.Cancel; // the save prompt: keep the edits
                        }
                        dialog.ConnectionIDTextBox.Text = name;
                        return DialogResult.OK;
                    };
                    host.RunAction(root, "AddConnection");
                }
                // Other connections may already be present, so only the two added here are picked
                // out by name.
                var conns = root.Children.OfType<ConnectionNode>().Where(c => c.Name == "keep" || c.Name == "gone").ToList();
                var doc = conns[0].ConnectionConfig.OwnerDocument;

                // IsModified is cleared first so the check after the rename shows that the rename
                // itself set it.
                host.SnapIn.IsModified = false;
                // Renaming to "went Disabled" stores only the bare name. The display name keeps
                // the node's actual state, Enabled.
                Assert.True(host.Rename(conns[1], "went Disabled"));
                Assert.Equal("went", conns[1].Name);
                Assert.Equal("went Enabled", conns[1].DisplayName);
                Assert.True(host.SnapIn.IsModified);

                host.SnapIn.IsModified = false;
                Assert.True(host.Delete(conns[1]));
                Assert.DoesNotContain(conns[1], root.Children);
                // Deleting detaches the connection's element from the document, while the other
                // connection's element stays under the document element.
                Assert.Null(conns[1].ConnectionConfig.ParentNode);
                Assert.Same(doc.DocumentElement, conns[0].ConnectionConfig.ParentNode);
                Assert.True(host.SnapIn.IsModified);
            }
            finally
            {
                root.Dispose();
            }
        }
    }
}
