/*
 * Tests LNWebClient and its BDE and DLL clients against LNServer on a local port: connecting and
 * disconnecting, keeping a session alive, creating, showing, changing and deleting records, paged
 * lists, DLL calls with in and out parameters, file upload and download, and logging.
 * ServerFixture starts the server once for the class and is its own ILogManager and ILogger,
 * queuing every message in Log. It must be registered in LogManagerFactory before any client is
 * created, so clients log into it. Each test connects its own client, and records live in the one
 * server all tests share, so each test uses its own BDE name.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dorveren.LN.WebClient.Bde;
using Dorveren.LN.WebClient.Dll;
using Dorveren.LN.WebClient.Log;
using Xunit;

namespace Dorveren.LN.WebClient.Tests
{
    /// <summary>
    /// Record model; the raw data test writes Id and Text as XML elements of the same names.
    /// </summary>
    public class Rec
    {
        public string Id { get; set; }

        public string Text { get; set; }
    }

    /// <summary>
    /// Starts LNServer on a free localhost port (session timeout 2 s, company 100) and sets a
    /// recording logger before any LNWebClient exists.
    /// </summary>
    public class ServerFixture : ILogManager, ILogger, IDisposable
    {
        /// <summary>
        /// A concurrent queue, because clients may log from thread-pool continuations while tests
        /// read it.
        /// </summary>
        public readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();
        public readonly string Url;
        public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ServerFixture()
        {
            // Registered first, before any client can ask for a logger.
            LogManagerFactory.LogManager = this;
            // Port 0 lets the OS pick a free port; the listener is stopped so the server can bind
            // it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string port = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            Url = "http://localhost:" + port;
            // Two environments, "prod" and "test & acc"; the second contains a space and an
            // ampersand, which must survive the connect query.
            new Thread(new LNServer.Server(new[] { port, Root, "2", "100", "prod,test & acc", "alice:secret" }).Run) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Removes the server's root folder with all uploaded and written files.
        /// </summary>
        public void Dispose() { Directory.Delete(Root, true); }
        /// <summary>
        /// Every type gets this same logger.
        /// </summary>
        public ILogger GetLogger<T>() { return this; }
        public void Debug(string message) { Log.Enqueue(message); }
        public void Info(string message) { Log.Enqueue(message); }
        public void Error(string message) { Log.Enqueue(message); }
        /// <summary>
        /// The exception is dropped; only the message is queued.
        /// </summary>
        public void Error(string message, Exception exception) { Log.Enqueue(message); }
        public bool IsDebugEnabled { get { return true; } }
        public bool IsInfoEnabled { get { return true; } }
        public bool IsErrorEnabled { get { return true; } }
    }

    public class LNWebClientTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public LNWebClientTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// A company of -1 is the default; the tests expect it to be left out of the connect query
        /// so the server applies its own, 100.
        /// </summary>
        private async Task<LNWebClient> Connect(string environment = "prod", string password = "secret", int company = -1)
        {
            LNWebClient client = new LNWebClient(server.Url, "tests") { User = "alice", Password = password, Environment = environment, Company = company };
            await client.ConnectAsync();
            return client;
        }

        /// <summary>
        /// Text stays null for show and delete requests, which only need the Id.
        /// </summary>
        private static BDERequestData<Rec> Request(string bde, string id, string text = null)
        {
            return new BDERequestData<Rec> { BdeName = bde, BdeModel = new Rec { Id = id, Text = text } };
        }

        private static DLLType Param(ParameterScope scope, string value = null)
        {
            return new DLLType { DataType = DataType.STRING, Scope = scope, Value = value };
        }

        [Fact]
        public async Task ConnectAndDisconnect()
        {
            // An explicit company, 200, comes back in ConnectInfo.
            LNWebClient client = await Connect(company: 200);
            Assert.True(client.Connected);
            Assert.Equal(200, client.ConnectInfo.Company);
            Assert.Equal("alice", client.ConnectInfo.Lnuser);
            await client.DisconnectAsync();
            Assert.False(client.Connected);
        }

        [Fact]
        public async Task ConnectQueryEscapesEnvironmentAndLeavesOutCompanyMinusOne()
        {
            // Without a company the server's 100 applies, and the environment arrives whole only
            // if escaped.
            LNWebClient client = await Connect("test & acc");
            Assert.Equal(100, client.ConnectInfo.Company);
        }

        [Fact]
        public async Task WrongPasswordAndServerErrorThrow()
        {
            // A wrong password raises SecurityException; an unknown environment raises
            // ServerException carrying the server's message.
            await Assert.ThrowsAsync<SecurityException>(() => Connect(password: "wrong"));
            ServerException error = await Assert.ThrowsAsync<ServerException>(() => Connect("nowhere"));
            Assert.Equal("Unknown environment nowhere", error.Message);
        }

        [Fact]
        public async Task PingsKeepTheSessionAlive()
        {
            LNWebClient client = await Connect();
            // 3.5 s is longer than the server's 2 s session timeout, so the list succeeds only if
            // the client pinged in between.
            await Task.Delay(3500);
            BDEResponseData<Rec> list = await new BDEWebClient(client).ExecuteListAsync(new BDERequestData<Rec> { BdeName = "ping" });
            Assert.Null(list.ErrorResult);
        }

        [Fact]
        public async Task BdeShowCreateChangeDelete()
        {
            BDEWebClient bde = new BDEWebClient(await Connect());
            // Change returns the changed record, and after the delete a show gives no DataArea and
            // the server's not-found message.
            Assert.Null((await bde.ExecuteCreateAsync(Request("crud", "1", "one"))).ErrorResult);
            Assert.Equal("one", (await bde.ExecuteShowAsync(Request("crud", "1"))).DataArea.Single().Text);
            Assert.Equal("uno", (await bde.ExecuteChangeAsync(Request("crud", "1", "uno"))).DataArea.Single().Text);
            Assert.Equal("uno", (await bde.ExecuteShowAsync(Request("crud", "1"))).DataArea.Single().Text);
            Assert.Null((await bde.ExecuteDeleteAsync(Request("crud", "1"))).ErrorResult);
            BDEResponseData<Rec> missing = await bde.ExecuteShowAsync(Request("crud", "1"));
            Assert.Null(missing.DataArea);
            Assert.Equal("crud: record 1 not found", missing.ErrorResult.Message);
        }

        [Fact]
        public async Task BdeListCollectsAllPagesUpToMaxNumberOfObjects()
        {
            BDEWebClient bde = new BDEWebClient(await Connect());
            foreach (string id in new[] { "a", "b", "c", "d", "e" })
            {
                await bde.ExecuteCreateAsync(Request("list", id));
            }
            // With a fetch size of 2, the five records come in three pages (ab, cd, e) that the
            // client joins in order.
            BDEResponseData<Rec> all = await bde.ExecuteListAsync(new BDERequestData<Rec> { BdeName = "list", IteratorFetchSize = 2 });
            Assert.Equal("abcde", string.Concat(all.DataArea.Select(rec => rec.Id)));
            // With at most 3 objects, collection stops after abc, cutting the second page short.
            BDEResponseData<Rec> three = await bde.ExecuteListAsync(new BDERequestData<Rec> { BdeName = "list", IteratorFetchSize = 2, MaxNumberOfObjects = 3 });
            Assert.Equal("abc", string.Concat(three.DataArea.Select(rec => rec.Id)));
        }

        [Fact]
        public async Task RawDataAreaIsSentAndDiscardResponseDataSkipsTheReply()
        {
            BDEWebClient bde = new BDEWebClient(await Connect());
            // The raw DataArea is sent instead of the serialized model, so record "r" is created
            // and "ignored" is not; DiscardResponseData leaves DataArea empty even on success.
            BDEResponseData<Rec> created = await bde.ExecuteCreateAsync(new BDERequestData<Rec>
            {
                BdeName = "raw",
                BdeModel = new Rec { Id = "ignored" },
                DataArea = "<DataArea><Rec><Id>r</Id><Text>raw</Text></Rec></DataArea>",
                DiscardResponseData = true
            });
            Assert.Null(created.ErrorResult);
            Assert.Null(created.DataArea);
            Assert.Equal("raw", (await bde.ExecuteShowAsync(Request("raw", "r"))).DataArea.Single().Text);
            Assert.NotNull((await bde.ExecuteShowAsync(Request("raw", "ignored"))).ErrorResult);
        }

        [Fact]
        public async Task DllCallFillsReturnValueAndOutParametersByOrder()
        {
            DLLWebClient dll = new DLLWebClient(await Connect());
            // The INOUT parameter is sent as "dll//new/" and the server writes back the normalized
            // path "/dll/new" into the same parameter, with return value 1.
            DLLCall create = new DLLCall { DllName = "folders", Function = "create_folder", ReturnValue = new DLLType { DataType = DataType.LONG }, Parameters = new[] { Param(ParameterScope.INOUT, "dll//new/") } };
            await dll.ExecuteDLLAsync(create);
            Assert.Equal("1", create.ReturnValue.Value);
            Assert.Equal("/dll/new", create.Parameters[0].Value);

            DLLCall check = new DLLCall { DllName = "folders", Function = "check_folder", Parameters = new[] { Param(ParameterScope.IN, "/dll/new"), Param(ParameterScope.OUT), Param(ParameterScope.OUT) } };
            await dll.ExecuteDLLAsync(check);
            // Results fill the parameters by position: the IN keeps its value and the two OUTs get
            // "1" and "1".
            Assert.Equal(new[] { "/dll/new", "1", "1" }, check.Parameters.Select(p => p.Value));

            // A return value declared with ELEMENTS is filled into Elements, not Value.
            DLLCall list = new DLLCall { DllName = "folders", Function = "list_folders", ReturnValue = new DLLType { DataType = DataType.STRING, ContainerType = ContainerType.ELEMENTS }, Parameters = new[] { Param(ParameterScope.IN, "dll") } };
            await dll.ExecuteDLLAsync(list);
            Assert.Equal(new[] { "new" }, list.ReturnValue.Elements);

            // an empty output element is an empty value and still takes its parameter
            DLLCall empty = new DLLCall { DllName = "folders", Function = "f", Parameters = new[] { Param(ParameterScope.OUT), Param(ParameterScope.OUT) } };
            // The reply's elements a and b match no parameter names, so values go by position:
            // empty <a/> gives "" and <b> gives "2".
            await new DLLWebClient(new Reply("<reply><result><a/><b>2</b></result></reply>")).ExecuteDLLAsync(empty);
            Assert.Equal(new[] { "", "2" }, empty.Parameters.Select(p => p.Value));
        }

        /// <summary>
        /// An IDLLProvider that ignores the request and always returns the given XML as UTF-8.
        /// </summary>
        private class Reply : IDLLProvider
        {
            private readonly string xml;

            public Reply(string xml) { this.xml = xml; }

            public Task<Stream> ExecuteDLLAsync(Stream requestStream) { return Task.FromResult<Stream>(new MemoryStream(Encoding.UTF8.GetBytes(xml))); }
        }

        [Fact]
        public async Task DllErrorReplyThrows()
        {
            DLLWebClient dll = new DLLWebClient(await Connect());
            // An error reply from the server becomes InvalidOperationException with the server's
            // text.
            InvalidOperationException error = await Assert.ThrowsAsync<InvalidOperationException>(() => dll.ExecuteDLLAsync(new DLLCall { DllName = "folders", Function = "nothing" }));
            Assert.Equal("Unknown function nothing in library folders", error.Message);
        }

        [Fact]
        public async Task UploadAndDownload()
        {
            LNWebClient client = await Connect();
            // Upload returns the server-side name under which the body can be downloaded.
            string name = await client.UploadToServerAsync(new MemoryStream(Encoding.UTF8.GetBytes("file body")));
            MemoryStream download = new MemoryStream();
            await client.DownloadFromServerAsync(name, download);
            Assert.Equal("file body", Encoding.UTF8.GetString(download.ToArray()));
            // Downloading a name the server lacks raises ServerException.
            await Assert.ThrowsAsync<ServerException>(() => client.DownloadFromServerAsync("missing", new MemoryStream()));
            // a name with a space, a hash sign and an ampersand reaches the server whole
            File.WriteAllText(Path.Combine(server.Root, "report #1 & more.txt"), "named body");
            download = new MemoryStream();
            await client.DownloadFromServerAsync("report #1 & more.txt", download);
            Assert.Equal("named body", Encoding.UTF8.GetString(download.ToArray()));
        }

        [Fact]
        public async Task LogsThroughTheCallersLogger()
        {
            await Connect();
            // The client's exit message appears in the fixture's queue, so it logged through the
            // registered manager.
            Assert.Contains("ConnectAsync - Leave", server.Log);
        }
    }
}
