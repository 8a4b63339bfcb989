// Stands in for the LN web service (<base>/servlet/webservice) that the LN web client talks to: connect
// with Basic credentials and a session cookie, ping, disconnect, BDE calls on records kept in memory per
// BDE name, DLL calls to a small folder library ("folders") over the root folder, and file upload and
// download in the root folder.
// Usage: LNServer.exe <port> <rootFolder> <sessionTimeoutSeconds> <company> <environment>[,<environment>...] <user>:<password> [<user>:<password> ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace LNServer
{
    public class Server
    {
        private HttpListener listener = new HttpListener();
        private string root;
        private int timeout;
        private int company;
        private string[] environments;
        private Dictionary<string, string> users = new Dictionary<string, string>();
        // session id (cookie LNSESSION) -> time of its last call
        private Dictionary<string, DateTime> sessions = new Dictionary<string, DateTime>();
        private Dictionary<string, List<XElement>> bdes = new Dictionary<string, List<XElement>>();
        // List iterator id -> records not yet returned
        private Dictionary<int, List<XElement>> iterators = new Dictionary<int, List<XElement>>();
        private int lastIterator;

        public static void Main(string[] args)
        {
            new Server(args).Run();
        }

        public Server(string[] args)
        {
            this.root = Path.GetFullPath(args[1]);
            this.timeout = int.Parse(args[2]);
            this.company = int.Parse(args[3]);
            this.environments = args[4].Split(',');
            foreach (string user in args.Skip(5))
            {
                this.users[user.Substring(0, user.IndexOf(':'))] = user.Substring(user.IndexOf(':') + 1);
            }
            Directory.CreateDirectory(this.root);
            this.listener.Prefixes.Add("http://localhost:" + args[0] + "/");
            this.listener.Start();
        }

        public void Run()
        {
            Console.WriteLine("LN web service stand-in on {0}servlet/webservice, root folder {1}", this.listener.Prefixes.First(), this.root);
            while (true)
            {
                HttpListenerContext context = this.listener.GetContext();
                try
                {
                    this.Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Reply(context.Response, 500, Error(ex.Message, false));
                }
                context.Response.Close();
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string method = request.QueryString["method"];
            if (request.Url.AbsolutePath != "/servlet/webservice")
            {
                response.StatusCode = 404;
                return;
            }
            if (method == "connect")
            {
                this.Connect(request, response);
                return;
            }
            Cookie cookie = request.Cookies["LNSESSION"];
            DateTime lastCall;
            if (cookie == null || !this.sessions.TryGetValue(cookie.Value, out lastCall) || (this.timeout > 0 && DateTime.Now > lastCall.AddSeconds(this.timeout)))
            {
                Reply(response, 500, Error("No session, or the session has timed out", true));
                return;
            }
            this.sessions[cookie.Value] = DateTime.Now;
            switch (method)
            {
                case "ping":
                    break;
                case "disconnect":
                    this.sessions.Remove(cookie.Value);
                    break;
                case "bdecall":
                    Reply(response, 200, this.Bde(request.QueryString["bdename"], request.QueryString["bdemethod"], XElement.Load(request.InputStream), response));
                    break;
                case "dllcall":
                    Reply(response, 200, this.Dll(XElement.Load(request.InputStream)));
                    break;
                case "file_upload":
                    string name = Guid.NewGuid().ToString("N");
                    using (FileStream stream = File.Create(Path.Combine(this.root, name)))
                    {
                        request.InputStream.CopyTo(stream);
                    }
                    Reply(response, 200, name);
                    break;
                case "file_download":
                    using (FileStream stream = File.OpenRead(Path.Combine(this.root, request.QueryString["filename"])))
                    {
                        stream.CopyTo(response.OutputStream);
                    }
                    break;
                default:
                    Reply(response, 500, Error("Unknown method " + method, false));
                    break;
            }
        }

        private void Connect(HttpListenerRequest request, HttpListenerResponse response)
        {
            string authorization = request.Headers["Authorization"] ?? "";
            string[] credentials = authorization.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2) : new string[0];
            string password;
            if (credentials.Length != 2 || !this.users.TryGetValue(credentials[0], out password) || password != credentials[1])
            {
                response.AddHeader("WWW-Authenticate", "Basic realm=\"LN\"");
                response.StatusCode = 401;
                return;
            }
            string environment = request.QueryString["environment"];
            if (!this.environments.Contains(environment))
            {
                Reply(response, 500, Error("Unknown environment " + environment, false));
                return;
            }
            string session = Guid.NewGuid().ToString("N");
            this.sessions[session] = DateTime.Now;
            response.AddHeader("Set-Cookie", "LNSESSION=" + session + "; Path=/");
            Reply(response, 200, new XElement("ConnectResponse",
                new XElement("company", request.QueryString["company"] ?? this.company.ToString()),
                new XElement("lnuser", credentials[0]),
                new XElement("timeout", this.timeout)));
        }

        /// <summary>
        /// Create, Show, Change and Delete act on each record of the DataArea, found by its first field;
        /// List returns the records in pages of IteratorFetchSize.
        /// </summary>
        private XElement Bde(string name, string method, XElement request, HttpListenerResponse response)
        {
            List<XElement> records;
            if (!this.bdes.TryGetValue(name, out records))
            {
                this.bdes[name] = records = new List<XElement>();
            }
            XElement control = request.Element("ControlArea");
            XElement reply = new XElement(method + "Response");
            List<XElement> data = new List<XElement>();
            if (method == "List")
            {
                int iterator = (int)control.Element("IteratorId");
                int max = (int)control.Element("MaxNumberOfObjects");
                List<XElement> rest = records.Take(max > 0 ? max : records.Count).ToList();
                if (iterator != 0 && !this.iterators.TryGetValue(iterator, out rest))
                {
                    return Failure(response, "Unknown iterator " + iterator);
                }
                this.iterators.Remove(iterator);
                int size = (int)control.Element("IteratorFetchSize");
                data = rest.Take(size > 0 ? size : rest.Count).ToList();
                rest = rest.Skip(data.Count).ToList();
                iterator = rest.Count > 0 ? ++this.lastIterator : 0;
                if (iterator != 0)
                {
                    this.iterators[iterator] = rest;
                }
                reply.Add(new XElement("ControlArea", new XElement("IteratorId", iterator)));
            }
            else
            {
                foreach (XElement record in request.Elements("DataArea").Elements())
                {
                    string key = record.Elements().First().Value;
                    XElement found = records.FirstOrDefault(stored => stored.Elements().First().Value == key);
                    if (method == "Create")
                    {
                        if (found != null)
                        {
                            return Failure(response, name + ": record " + key + " already exists");
                        }
                        records.Add(record);
                        data.Add(record);
                    }
                    else if (found == null)
                    {
                        return Failure(response, name + ": record " + key + " not found");
                    }
                    else if (method == "Change")
                    {
                        records[records.IndexOf(found)] = record;
                        data.Add(record);
                    }
                    else
                    {
                        if (method == "Delete")
                        {
                            records.Remove(found);
                        }
                        data.Add(found);
                    }
                }
            }
            reply.Add(new XElement("DataArea", data));
            return reply;
        }

        private static XElement Failure(HttpListenerResponse response, string message)
        {
            response.AddHeader("X-Dorveren-BDEException", "1");
            return new XElement("ResultMessage", new XElement("Message", message));
        }

        /// <summary>
        /// Library "folders", paths relative to the root folder ("/" is the root):
        /// check_folder(IN STRING path, OUT LONG exists, OUT LONG writable);
        /// list_folders(IN STRING path) returns ELEMENTS of STRING, the subfolder names;
        /// create_folder(INOUT STRING path) returns LONG 1 when created, 0 when it existed; the path
        /// comes back as LN names it ("/a/b").
        /// Replies hold the return value in an element named after the function, then the OUT and
        /// INOUT parameters in order.
        /// </summary>
        private XElement Dll(XElement request)
        {
            XElement method = request.Element("method");
            string function = method.Value;
            XElement[] parameters = request.Elements("parameters").Elements().ToArray();
            string[] values = parameters.Select(parameter => parameter.Value).ToArray();
            string[] parts = (values.FirstOrDefault() ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            string folder = Path.Combine(new[] { this.root }.Concat(parts).ToArray());
            object result = null;
            switch ((string)request.Element("dll") + "." + function)
            {
                case "folders.check_folder":
                    values[1] = Directory.Exists(folder) ? "1" : "0";
                    values[2] = Directory.Exists(folder) && Writable(folder) ? "1" : "0";
                    break;
                case "folders.list_folders":
                    result = new XElement("value", Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(sub => sub).Select(sub => new XElement("element", sub)));
                    break;
                case "folders.create_folder":
                    result = Directory.Exists(folder) ? "0" : "1";
                    Directory.CreateDirectory(folder);
                    values[0] = "/" + string.Join("/", parts);
                    break;
                default:
                    return new XElement("error", new XElement("message", "Unknown function " + function + " in library " + (string)request.Element("dll")));
            }
            XElement reply = new XElement("result");
            if ((string)method.Attribute("scope") == "OUT" && result != null)
            {
                reply.Add(new XElement(function, result));
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                if ((string)parameters[i].Attribute("scope") == "OUT" || (string)parameters[i].Attribute("scope") == "INOUT")
                {
                    reply.Add(new XElement(parameters[i].Name, values[i]));
                }
            }
            return new XElement("reply", reply);
        }

        private static bool Writable(string folder)
        {
            try
            {
                File.Create(Path.Combine(folder, Guid.NewGuid().ToString("N")), 1, FileOptions.DeleteOnClose).Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static XElement Error(string message, bool disconnected)
        {
            return new XElement("error", new XElement("message", message), new XElement("disconnected", disconnected));
        }

        private static void Reply(HttpListenerResponse response, int status, object body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body is XElement ? ((XElement)body).ToString(SaveOptions.DisableFormatting) : (string)body);
            response.StatusCode = status;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
