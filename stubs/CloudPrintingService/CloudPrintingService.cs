// Stand-in for the Windows print service DorverenCloudPrinting (it does not poll LN or print): hosts the
// snap-in's IQueryService with WCF on net.tcp://localhost:8735/QueryService (Mono has no named-pipe
// client), logs through log4net as log4net.config beside it says, and runs until killed.
// Local questions are answered from the file system and processes; LN questions go through the LN web
// client to the server the connection data names: printers are records of the BDE "printqueues", folders
// go to the DLL "folders". PrintQueues.txt beside it stands in for the spooler: one print queue a line,
// "UNC path|PrintQueueStatus". Commands from the ServiceController stand-in are lines appended to
// DorverenCloudPrinting.commands beside it; 128 re-reads the configuration file (appSettings
// configFilePath) and logs what it found.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Printing;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Adapter4Erp.impl.util.encryption;
using Dorveren.Cloud.Printing;
using Dorveren.LN.WebClient;
using Dorveren.LN.WebClient.Bde;
using Dorveren.LN.WebClient.Dll;
using log4net;
using log4net.Config;

namespace CloudPrintingService
{
    /// <summary>
    /// Record of the BDE "printqueues", found by its first field, the print queue's path.
    /// </summary>
    [XmlType("printqueue")]
    public class PrintQueueRecord
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// List of sessions that keeps none, for Mono's listener (see Main).
    /// </summary>
    public class NoSessions : SynchronizedCollection<IDuplexSessionChannel>
    {
        protected override void InsertItem(int index, IDuplexSessionChannel item)
        {
        }
    }

    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class QueryService : IQueryService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(QueryService));
        private static readonly string folder = AppDomain.CurrentDomain.BaseDirectory;

        public static void Main(string[] args)
        {
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(folder, "log4net.config")));
            ServiceHost host = new ServiceHost(typeof(QueryService));
            // Mono listens on every interface for "localhost", so the loopback address is given to listen on.
            // Mono's listener can miss a client that connects just as it starts waiting for one, and
            // then waits out the receive timeout (10 minutes by default) before it looks again; a
            // short one keeps that wait short. A session idle as long is closed (the snap-in's
            // calls follow one another at once).
            host.AddServiceEndpoint(typeof(IQueryService), new NetTcpBinding(SecurityMode.None) { ReceiveTimeout = TimeSpan.FromSeconds(2) }, new Uri("net.tcp://localhost:8735/QueryService"), new Uri("net.tcp://" + IPAddress.Loopback + ":8735/QueryService"));
            // Mono accepts no more sessions than its limits of calls and sessions, .NET 3.5's 16 and
            // 10, so clients left open (a failed call the snap-in does not close) would soon block
            // every later one; .NET 4 allows 100 sessions per processor.
            host.Description.Behaviors.Add(new ServiceThrottlingBehavior { MaxConcurrentSessions = 100 * Environment.ProcessorCount, MaxConcurrentCalls = 100 * Environment.ProcessorCount });
            host.Open();
            // Mono's net.tcp listener walks its list of open sessions, unlocked, for each new client,
            // and drops the client when a session closes meanwhile; the client then waits for an
            // answer that never comes. The list serves nothing else here (idle sessions end with the
            // receive timeout), so it is kept empty.
            object listener = host.ChannelDispatchers[0].Listener;
            listener = listener.GetType().GetField("inner_listener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listener);
            listener.GetType().GetField("accepted_channels", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(listener, new NoSessions());
            log.Info("Service started, listening on net.tcp://localhost:8735/QueryService");
            LogConfiguration();
            // Lines already in the file were sent to an earlier run.
            string commandsFile = Path.Combine(folder, "DorverenCloudPrinting.commands");
            int done = File.Exists(commandsFile) ? File.ReadAllLines(commandsFile).Length : 0;
            while (true)
            {
                Thread.Sleep(500);
                string[] commands = File.Exists(commandsFile) ? File.ReadAllLines(commandsFile) : new string[0];
                foreach (string command in commands.Skip(done))
                {
                    log.Info("Command " + command);
                    if (command == "128")
                    {
                        LogConfiguration();
                    }
                }
                done = commands.Length;
            }
        }

        private static void LogConfiguration()
        {
            string configFile = Path.Combine(folder, ConfigurationManager.AppSettings["configFilePath"]);
            log.Info("Reading configuration file " + configFile);
            try
            {
                XmlDocument config = new XmlDocument();
                config.Load(configFile);
                foreach (XmlElement connection in config.SelectNodes("/*/connection"))
                {
                    log.InfoFormat("Connection {0}{1}: LN {2}, environment {3}; printers: {4}; file shares: {5}; download folders: {6}; upload folders: {7}",
                        connection.GetAttribute("name"), connection.GetAttribute("enabled") == "false" ? " (disabled)" : "",
                        Values(connection, "itemRetriever/lnConnection/baseURL|itemRetriever/lnConnection/ionapiFile"), Values(connection, "itemRetriever/lnConnection/environment"),
                        Values(connection, "printer/@path"), Values(connection, "fileShare/@path"), Values(connection, "downloadFolder/@name"), Values(connection, "uploadFolder/@name"));
                }
            }
            catch (Exception ex)
            {
                log.Error("Cannot read the configuration file: " + ex.Message);
            }
        }

        private static string Values(XmlNode node, string xpath)
        {
            return string.Join(", ", node.SelectNodes(xpath).Cast<XmlNode>().Select(value => value.InnerText));
        }

        /// <summary>
        /// Logs the call; a failure is logged and goes to the client as a fault with its reason.
        /// </summary>
        private static T Logged<T>(string operation, Func<T> call)
        {
            log.Info(operation);
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                log.Error(operation + " failed: " + ex.GetBaseException().Message);
                throw;
            }
        }

        /// <summary>
        /// Connects to LN with the connection's settings: Basic with the decrypted password, or
        /// OAuth2 with the .ionapi JSON (iu base URL, ti tenant, saak and sask user and password).
        /// </summary>
        private static LNWebClient Connect(LNConnectionData connData)
        {
            LNWebClient client;
            if (connData.AuthenticationType == "OAuth2")
            {
                Dictionary<string, object> ionapi = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(connData.IonapiJson);
                client = new LNWebClient((string)ionapi["iu"], "CloudPrintingService");
                client.Tenant = (string)ionapi["ti"];
                client.User = (string)ionapi["saak"];
                client.Password = (string)ionapi["sask"];
            }
            else
            {
                client = new LNWebClient(connData.BaseURL, "CloudPrintingService");
                client.User = connData.Username;
                client.Password = PasswordEncryption.getDecryptedPasswords(connData.EncryptedPassword);
            }
            client.Environment = connData.Environment;
            client.Command = connData.Command;
            client.ConnectAsync().Wait();
            return client;
        }

        /// <summary>
        /// Runs the call on a new LN session and ends the session after it.
        /// </summary>
        private static T OnLN<T>(LNConnectionData connData, Func<LNWebClient, T> call)
        {
            LNWebClient client = Connect(connData);
            try
            {
                return call(client);
            }
            finally
            {
                client.DisconnectAsync().Wait();
            }
        }

        private static DLLCall CallFolders(LNWebClient client, string function, DLLType returnValue, params DLLType[] parameters)
        {
            DLLCall call = new DLLCall { DllName = "folders", Function = function, ReturnValue = returnValue, Parameters = parameters };
            new DLLWebClient(client).ExecuteDLLAsync(call).Wait();
            return call;
        }

        private static DLLType In(string value)
        {
            return new DLLType { DataType = DataType.STRING, Scope = ParameterScope.IN, Value = value };
        }

        private static Dictionary<string, PrintQueueStatus> ReadPrintQueues()
        {
            return File.ReadAllLines(Path.Combine(folder, "PrintQueues.txt")).Select(line => line.Split('|'))
                .ToDictionary(fields => fields[0], fields => (PrintQueueStatus)Enum.Parse(typeof(PrintQueueStatus), fields[1]));
        }

        private static bool Writable(string path)
        {
            try
            {
                File.Create(Path.Combine(path, Guid.NewGuid().ToString("N")), 1, FileOptions.DeleteOnClose).Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Describe(LNConnectionData connData)
        {
            return connData.ConnectionName + " (" + connData.BaseURL + ", " + connData.Environment + ")";
        }

        public List<string> GetAvailablePrinters(LNConnectionData connData)
        {
            return Logged("GetAvailablePrinters " + Describe(connData), () => OnLN(connData, client =>
                (new BDEWebClient(client).ExecuteListAsync(new BDERequestData<PrintQueueRecord> { BdeName = "printqueues" }).Result.DataArea ?? new List<PrintQueueRecord>())
                .Select(record => record.Path).ToList()));
        }

        /// <summary>
        /// Null when LN accepts the connection, else the reason.
        /// </summary>
        public string TestConnection(LNConnectionData connData)
        {
            return Logged("TestConnection " + Describe(connData), () =>
            {
                try
                {
                    return OnLN(connData, client => (string)null);
                }
                catch (Exception ex)
                {
                    log.Warn("TestConnection failed: " + ex.GetBaseException().Message);
                    return ex.GetBaseException().Message;
                }
            });
        }

        /// <summary>
        /// Creates a record for each listed print queue; the message tells what was created and what
        /// LN refused (already there).
        /// </summary>
        public void UploadPrinters(LNConnectionData connData, ref string message)
        {
            message = Logged("UploadPrinters " + Describe(connData), () => OnLN(connData, client => string.Join(Environment.NewLine, ReadPrintQueues().Keys.Select(path =>
            {
                ResultMessage error = new BDEWebClient(client).ExecuteCreateAsync(new BDERequestData<PrintQueueRecord> { BdeName = "printqueues", BdeModel = new PrintQueueRecord { Path = path } }).Result.ErrorResult;
                return error == null ? "Created " + path : error.Message;
            }))));
            log.Info(message);
        }

        public bool FileShareOK(string uncPath)
        {
            return Logged("FileShareOK " + uncPath, () => Directory.Exists(uncPath) && Writable(uncPath));
        }

        /// <summary>
        /// The listed state of the print queue; an unlisted path is a fault.
        /// </summary>
        public PrintQueueStatus GetPrinterStatus(string uncPath)
        {
            return Logged("GetPrinterStatus " + uncPath, () => ReadPrintQueues()[uncPath]);
        }

        /// <summary>
        /// Runs the command with its arguments and the file's path last; a positive timeout is in
        /// minutes, after which the command is killed, otherwise it waits without limit.
        /// </summary>
        public CommandStatus ExecuteCommand(string command, string arguments, string fileName, int timeout)
        {
            return Logged(string.Format("ExecuteCommand {0} {1} \"{2}\", timeout {3}", command, arguments, fileName, timeout), () =>
            {
                CommandStatus status = new CommandStatus();
                try
                {
                    using (Process process = Process.Start(new ProcessStartInfo(command, (arguments + " \"" + fileName + "\"").Trim()) { UseShellExecute = false, RedirectStandardOutput = true }))
                    {
                        var output = process.StandardOutput.ReadToEndAsync();
                        if (process.WaitForExit(timeout > 0 ? timeout * 60000 : -1))
                        {
                            status.FinishedNormally = true;
                            status.ExitCode = process.ExitCode;
                            status.ConsoleOutput = output.Result.TrimEnd('\r', '\n');
                        }
                        else
                        {
                            process.Kill();
                            status.TimeoutOccurred = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    status.ErrorOccurred = true;
                    status.ErrorMessage = ex.Message;
                }
                log.InfoFormat("Finished {0}, exit code {1}, timeout {2}, error {3}", status.FinishedNormally, status.ExitCode, status.TimeoutOccurred, status.ErrorMessage);
                return status;
            });
        }

        public bool DeleteFile(string filePath)
        {
            return Logged("DeleteFile " + filePath, () =>
            {
                try
                {
                    File.Delete(filePath);
                    return true;
                }
                catch (Exception ex)
                {
                    log.Warn("DeleteFile failed: " + ex.Message);
                    return false;
                }
            });
        }

        /// <summary>
        /// The names of the subfolders, in order.
        /// </summary>
        public List<string> ListFolders(string parentFolder)
        {
            return Logged("ListFolders " + parentFolder, () => Directory.GetDirectories(parentFolder).Select(Path.GetFileName).OrderBy(name => name).ToList());
        }

        public List<string> ListRemoteFolders(LNConnectionData connData, string parentFolder)
        {
            return Logged("ListRemoteFolders " + parentFolder + " on " + Describe(connData), () => OnLN(connData, client =>
                CallFolders(client, "list_folders", new DLLType { DataType = DataType.STRING, ContainerType = ContainerType.ELEMENTS }, In(parentFolder)).ReturnValue.Elements));
        }

        /// <summary>
        /// True when the folder was created, false when it existed.
        /// </summary>
        public bool CreateFolder(string folderPath)
        {
            return Logged("CreateFolder " + folderPath, () =>
            {
                bool created = !Directory.Exists(folderPath);
                Directory.CreateDirectory(folderPath);
                return created;
            });
        }

        /// <summary>
        /// True when LN created the folder, false when it existed.
        /// </summary>
        public bool CreateRemoteFolder(LNConnectionData connData, string folderPath)
        {
            return Logged("CreateRemoteFolder " + folderPath + " on " + Describe(connData), () => OnLN(connData, client =>
                CallFolders(client, "create_folder", new DLLType { DataType = DataType.LONG }, new DLLType { DataType = DataType.STRING, Scope = ParameterScope.INOUT, Value = folderPath }).ReturnValue.Value == "1"));
        }

        public FolderStatus CheckFolder(string folderPath)
        {
            return Logged("CheckFolder " + folderPath, () =>
            {
                FolderStatus status = new FolderStatus();
                try
                {
                    status.Exists = new DirectoryInfo(folderPath).Exists;
                    status.IsWritable = status.Exists && Writable(folderPath);
                }
                catch (Exception ex)
                {
                    log.Warn("CheckFolder failed: " + ex.Message);
                    status.IsUnknown = true;
                }
                return status;
            });
        }

        /// <summary>
        /// Unknown when LN cannot be reached; unknown with LibraryUnavailable when the folders
        /// library fails.
        /// </summary>
        public FolderStatus CheckRemoteFolder(LNConnectionData connData, string folderPath)
        {
            return Logged("CheckRemoteFolder " + folderPath + " on " + Describe(connData), () =>
            {
                FolderStatus status = new FolderStatus();
                LNWebClient client;
                try
                {
                    client = Connect(connData);
                }
                catch (Exception ex)
                {
                    log.Warn("Cannot connect to LN: " + ex.GetBaseException().Message);
                    status.IsUnknown = true;
                    return status;
                }
                try
                {
                    DLLCall call = CallFolders(client, "check_folder", null, In(folderPath), new DLLType { DataType = DataType.LONG, Scope = ParameterScope.OUT }, new DLLType { DataType = DataType.LONG, Scope = ParameterScope.OUT });
                    status.Exists = call.Parameters[1].Value == "1";
                    status.IsWritable = call.Parameters[2].Value == "1";
                }
                catch (Exception ex)
                {
                    log.Warn("Folders library failed: " + ex.GetBaseException().Message);
                    status.LibraryUnavailable = true;
                    status.IsUnknown = true;
                }
                client.DisconnectAsync().Wait();
                return status;
            });
        }
    }
}
