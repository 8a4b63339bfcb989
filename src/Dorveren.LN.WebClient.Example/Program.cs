/*
 * A console example that drives the LN web client library from start to end. Main makes
 * ConsoleLogger the library's log manager, runs RunAsync to completion and prints any failure.
 * RunAsync uses one client, connected from the first four arguments, for every later step: it
 * creates a BDE record for each name from the seventh argument on, lists the records, and calls
 * the DLL function create_folder with the fifth argument. It then uploads the file named by the
 * sixth argument, downloads it again to compare the bytes, and disconnects.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dorveren.LN.WebClient.Bde;
using Dorveren.LN.WebClient.Dll;
using Dorveren.LN.WebClient.Log;

namespace Dorveren.LN.WebClient.Example
{
    /// <summary>
    /// Record of the example's BDE "printers".
    /// </summary>
    public class Printer
    {
        /// <summary>
        /// Serves as the BDE model type for the "printers" records that RunAsync creates and lists.
        /// </summary>
        public string Name { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Writes the library's Info and Error messages to standard error.
    /// </summary>
    class ConsoleLogger : ILogger, ILogManager
    {
        /// <summary>
        /// Returns the same instance for every T, so every logger the library asks for writes to
        /// the same console output.
        /// </summary>
        public ILogger GetLogger<T>()
        {
            return this;
        }

        /// <summary>
        /// Debug messages are dropped, which matches IsDebugEnabled returning false.
        /// </summary>
        public void Debug(string message)
        {
        }

        public void Info(string message)
        {
            Console.Error.WriteLine("INFO  " + message);
        }

        public void Error(string message)
        {
            Console.Error.WriteLine("ERROR " + message);
        }

        /// <summary>
        /// Writes only the exception's Message, not its type, stack trace or inner exceptions.
        /// </summary>
        public void Error(string message, Exception exception)
        {
            Console.Error.WriteLine("ERROR " + message + ": " + exception.Message);
        }

        public bool IsDebugEnabled
        {
            get { return false; }
        }

        public bool IsInfoEnabled
        {
            get { return true; }
        }

        public bool IsErrorEnabled
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Usage: LNWebClientExample.exe baseURL user password environment folder file record...
    /// Connects, creates one "printers" record per record name and lists them in pages of two,
    /// creates the LN folder through the DLL "folders", uploads the file and downloads it, and
    /// disconnects.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Set before the client is created, so loggers the library obtains after this point
            // come from ConsoleLogger.
            LogManagerFactory.LogManager = new ConsoleLogger();
            try
            {
                // GetAwaiter().GetResult() blocks until the task ends and rethrows its original
                // exception rather than an AggregateException. The catch below therefore sees the
                // real type, for example IndexOutOfRangeException when fewer arguments are given
                // than RunAsync reads.
                RunAsync(args).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // Failures go to standard output, while the logger writes to standard error.
                Console.WriteLine("Failed: {0}: {1}", ex.GetType().Name, ex.Message);
            }
        }

        static async Task RunAsync(string[] args)
        {
            LNWebClient client = new LNWebClient(args[0], "LNWebClientExample");
            client.User = args[1];
            client.Password = args[2];
            client.Environment = args[3];
            await client.ConnectAsync();
            Console.WriteLine("Connected as {0}, company {1}, session timeout {2} s", client.ConnectInfo.Lnuser, client.ConnectInfo.Company, client.ConnectInfo.Timeout);

            BDEWebClient bde = new BDEWebClient(client);
            // Record names start at the seventh argument. With exactly six arguments no record is
            // created, but the list below still runs.
            foreach (string name in args.Skip(6))
            {
                BDEResponseData<Printer> created = await bde.ExecuteCreateAsync(new BDERequestData<Printer>
                {
                    BdeName = "printers",
                    BdeModel = new Printer { Name = name, Description = "created at " + DateTime.Now.ToString("T") }
                });
                // A null ErrorResult is taken as success, and DataArea[0] is then read as the
                // created record. On failure only the message is printed and the loop goes on to
                // the next name.
                Console.WriteLine(created.ErrorResult == null ? "Created " + created.DataArea[0].Name : "Create failed: " + created.ErrorResult.Message);
            }
            // IteratorFetchSize 2 asks for pages of two, and only the DataArea of this single
            // response is printed below.
            BDEResponseData<Printer> list = await bde.ExecuteListAsync(new BDERequestData<Printer> { BdeName = "printers", IteratorFetchSize = 2 });
            foreach (Printer printer in list.DataArea)
            {
                Console.WriteLine("Listed {0}: {1}", printer.Name, printer.Description);
            }

            // One INOUT string parameter carries the folder path from the fifth argument, and the
            // return value is declared as LONG.
            DLLCall call = new DLLCall
            {
                DllName = "folders",
                Function = "create_folder",
                ReturnValue = new DLLType { DataType = DataType.LONG },
                Parameters = new[] { new DLLType { DataType = DataType.STRING, Scope = ParameterScope.INOUT, Value = args[4] } }
            };
            await new DLLWebClient(client).ExecuteDLLAsync(call);
            // Both values are read back from the same call object passed to ExecuteDLLAsync, so
            // the return value and the INOUT path are expected to be written into it.
            Console.WriteLine("create_folder returned {0}, folder {1}", call.ReturnValue.Value, call.Parameters[0].Value);

            string serverFile;
            // The local file is closed before its server name is printed. serverFile is the name
            // the server gave the upload, and it is the key for the download below.
            using (FileStream upload = File.OpenRead(args[5]))
            {
                serverFile = await client.UploadToServerAsync(upload);
            }
            Console.WriteLine("Uploaded {0} as {1}", args[5], serverFile);
            using (MemoryStream download = new MemoryStream())
            {
                await client.DownloadFromServerAsync(serverFile, download);
                // The downloaded bytes are compared with a fresh read of the sixth argument's
                // file, so "same content" is True only when both match byte for byte.
                Console.WriteLine("Downloaded {0}: {1} bytes, same content: {2}", serverFile, download.Length, download.ToArray().SequenceEqual(File.ReadAllBytes(args[5])));
            }

            // Reached only when every earlier step succeeded. Any exception leaves RunAsync before
            // this point.
            await client.DisconnectAsync();
            Console.WriteLine("Disconnected");
        }
    }
}
