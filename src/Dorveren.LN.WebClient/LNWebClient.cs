/*
 * Client for an HTTP service at "servlet/webservice" under a base URL. ConnectAsync signs in with
 * network credentials and a connect query, then reads a ConnectResponse. If that response gives a
 * timeout, a chain of delayed pings runs while the client stays connected. ExecuteBDEAsync,
 * ExecuteDLLAsync, UploadToServerAsync and DownloadFromServerAsync each require Connected and send
 * a "?method=..." query through the one shared HttpClient. A 500 reply becomes a ServerException
 * built from an XML ErrorResponse, and other failure codes throw from EnsureSuccessStatusCode.
 * DisconnectAsync or Dispose releases the HttpClient, so ConnectAsync must come before any call
 * and can be run again after a disconnect.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Dorveren.LN.WebClient;
using Dorveren.LN.WebClient.Bde;
using Dorveren.LN.WebClient.Log;

namespace Dorveren.LN.WebClient
{
    /// <summary>
    /// All instances share one static logger, while each instance owns its own HttpClient and
    /// connection flags, which every request method reads.
    /// </summary>
    public class LNWebClient : IDisposable, IBDEProvider, IDLLProvider
    {
        private static ILogger Logger = LogManagerFactory.LogManager.GetLogger<LNWebClient>();
        ////////////////////////////////////////
        // Http headers
        private const String DORVEREN_BDEEXCEPTION_HEADER = "X-Dorveren-BDEException";

        /// <summary>
        /// Becomes true only after a successful connect reply has been deserialized, and false
        /// again when DisconnectAsync finishes.
        /// </summary>
        public Boolean Connected { get; private set; }

        public String Tenant { get; set; }
        public String User { get; set; }
        public String Password { get; set; }
        public String Environment { get; set; }
        /// <summary>
        /// The value -1, set by the constructor, keeps the company parameter out of the connect
        /// query.
        /// </summary>
        public Int32 Company { get; set; }
        public String Command { get; set; }

        /// <summary>
        /// Its Timeout value sets the ping interval started by ConnectAsync.
        /// </summary>
        public ConnectResponse ConnectInfo { get; private set; }

        /// <summary>
        /// Becomes the HttpClient BaseAddress, so every relative "?method=..." query is resolved
        /// against this endpoint.
        /// </summary>
        private Uri m_baseURL;
        private String m_applicationName;

        /// <summary>
        /// Created in ConnectAsync, then disposed and set to null by DisconnectAsync or Dispose.
        /// </summary>
        private HttpClient m_httpClient;

        /// <summary>
        /// True only while the disconnect request is in flight, so the ping chain stops and a
        /// second DisconnectAsync does nothing.
        /// </summary>
        private Boolean m_disconnectPending;

        public LNWebClient(String baseurl, String applicationName)
        {
            // Assemble url
            // servicepart --> servlet/webservice
            String seperator = (baseurl.EndsWith("/")) ? "" : "/";
            String url = baseurl + seperator + "servlet/webservice";
            m_baseURL = new Uri(url);

            m_applicationName = applicationName;

            Company = -1;
        }

        /// <summary>
        /// Does nothing when already connected. Tenant and Command are optional, but User, Password
        /// and Environment must be non-empty or an InvalidOperationException is thrown before any
        /// request.
        /// </summary>
        public async Task ConnectAsync()
        {
            Logger.Info("ConnectAsync - Enter");
            if (!Connected)
            {
                this.checkMandatoryProperty(User, "User");
                this.checkMandatoryProperty(Password, "Password");
                this.checkMandatoryProperty(Environment, "Environment");

                HttpClientHandler httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(User, Password)
                };

                // A client left by a failed connect is disposed before it is replaced.
                if (m_httpClient != null)
                {
                    m_httpClient.Dispose();
                }
                // The handler passed here belongs to the new client, so disposing the client later
                // also releases the credentials handler.
                m_httpClient = new HttpClient(httpClientHandler);
                m_httpClient.DefaultRequestHeaders.Add("user-agent", "LNWebClient ("+m_applicationName+")");
                m_httpClient.BaseAddress = m_baseURL;
                // A one-hour timeout lets long BDE, DLL or file calls finish instead of failing at
                // the default limit.
                m_httpClient.Timeout = new TimeSpan(1, 0, 0);
                String query = this.CreateConnectQuery();
                // The response is buffered by GetAsync, so a non-success code is examined only
                // after the whole body has arrived.
                HttpResponseMessage response = await m_httpClient.GetAsync(query);
                var content = response.Content;

                if(response.IsSuccessStatusCode)
                {
                    // expected return value is a connect response
                    var serializer = new XmlSerializer(typeof(ConnectResponse));
                    using (System.IO.Stream responseStream = await content.ReadAsStreamAsync())
                    {
                        ConnectInfo = serializer.Deserialize(responseStream) as ConnectResponse;
                        Connected = true;

                        // Timeout, taken as seconds, is halved with integer division and converted
                        // to milliseconds: 600 gives 300000 ms, 1 gives 0 ms. A value of 0 or
                        // below starts no pings.
                        if (ConnectInfo.Timeout > 0)
                        {
                            StartIdleTask(ConnectInfo.Timeout / 2 * 1000);
                        }
                    }
                }
                else
                {
                    HttpStatusCode statusCode = response.StatusCode;
                    switch (statusCode)
                    {
                        // A 401 reply becomes a SecurityException rather than an HTTP exception,
                        // and the client stays not connected.
                        case HttpStatusCode.Unauthorized:
                            throw new SecurityException("Wrong username/password");
                        case HttpStatusCode.InternalServerError:
                            {
                                // This is an error response
                                // the content should be an xml
                                ServerException serverException = await handleErrorResponseAsync(content);
                                throw serverException;
                            }
                        default:
                            // Throws HttpRequestException for any other non-success code, so this
                            // branch never ends normally.
                            response.EnsureSuccessStatusCode();
                            break;
                    }
                }
            }
            Logger.Info("ConnectAsync - Leave");
        }
        /// <summary>
        /// Each ping re-arms the next one from inside the continuation, so the pause between pings
        /// is the delay plus the time the ping takes. The chain stops at the first firing where the
        /// client is disconnected or a disconnect is pending. Ping failures are only logged and do
        /// not stop the chain, and the ping reply status is not examined.
        /// </summary>
        private void StartIdleTask(int delay)
        {
            Logger.Debug("StartIdleTask, delay:" + delay);
            Task.Delay(delay).GetAwaiter().OnCompleted( async () =>
                                     {
                                         if (Connected && !m_disconnectPending)
                                         {
                                             Logger.Debug("Send ping");
                                             try
                                             {
                                                 await this.m_httpClient.GetAsync("?method=ping");
                                             }
                                             catch (Exception ex)
                                             {
                                                 Logger.Error("ping failed", ex);
                                             }
                                             StartIdleTask(delay);
                                         }
                                     });
        }

        /// <summary>
        /// The pending flag is raised before the request, so pings and repeated calls stay out
        /// while it runs. Whatever the request does, the finally block disposes the client and
        /// resets both flags, so a later ConnectAsync starts fresh.
        /// </summary>
        public async Task DisconnectAsync()
        {
            Logger.Info("DisconnectAsync - Enter");
            if (Connected && !m_disconnectPending)
            {
                // the tenant info is stored in the cookie, 
                // we don't have to add it at the url again 
                try
                {
                    m_disconnectPending = true;
                    await m_httpClient.GetAsync("?method=disconnect");
                }
                catch (Exception)
                {
                    // ignore this error
                }
                finally
                {
                    if(m_httpClient!=null)
                    {
                        m_httpClient.Dispose();
                        m_httpClient = null;
                    }
                    Connected = false;
                    m_disconnectPending = false;
                }
            }
            Logger.Info("DisconnectAsync - Leave");
        }

        /// <summary>
        /// Being async void, Dispose returns to its caller as soon as DisconnectAsync awaits its
        /// request, so the disconnect may still be running afterwards. When not connected, it only
        /// releases a client left by a failed connect.
        /// </summary>
        public async void Dispose()
        {
            Logger.Info("Dispose - Enter");
            if (Connected)
            {
                await this.DisconnectAsync();
            }
            else if (m_httpClient != null)
            {
                // Left by a failed connect
                m_httpClient.Dispose();
                m_httpClient = null;
            }
            Logger.Info("Dispose - Leave");
        }

        /// <summary>
        /// Rewinds requestStream first, so the stream must be seekable. Logging and the rewind
        /// happen before the connection check.
        /// </summary>
        public async Task<BDEResponse> ExecuteBDEAsync(String bdeName, String bdeMethod, Stream requestStream)
        {
            requestStream.Position = 0;

            if (Logger.IsInfoEnabled)
            {
                Logger.Info("Execute BDE:'"+ bdeName + "' method:'"+bdeMethod+"'");
                Logger.Info(ToPrettyXml(requestStream));
            }

            if (!Connected)
            {
                throw new System.InvalidOperationException("Not connected");
            }

            StringBuilder query = new StringBuilder();
            // Gives a query such as "?method=bdecall&bdename=B&bdemethod=M" for bdeName "B" and
            // bdeMethod "M".
            query.Append("?method=bdecall");
            query.Append("&bdename=").Append(bdeName);
            query.Append("&bdemethod=").Append(bdeMethod);

            // Disposing the StreamContent at the end of the block also disposes requestStream, so
            // the caller cannot reuse it.
            using (StreamContent requestContent = new StreamContent(requestStream))
            {
                HttpResponseMessage response = await m_httpClient.PostAsync(query.ToString(), requestContent);

                var content = response.Content;
                if (response.IsSuccessStatusCode)
                {
                    // expected return value is a bde response, which constains a stream. 
                    // the value is in the header
                    int bdeReturnValue = 0;
                    if (response.Headers.Contains(DORVEREN_BDEEXCEPTION_HEADER))
                    {
                        var bdeReturnValueHeaders = response.Headers.GetValues(DORVEREN_BDEEXCEPTION_HEADER);
                        //Only take the first one
                        if (bdeReturnValueHeaders != null)
                        {
                            foreach (var bdeReturnValueHeader in bdeReturnValueHeaders)
                            {
                                bdeReturnValue = Convert.ToInt32(bdeReturnValueHeader);
                                break;
                            }
                        }
                    }
                    // ToPrettyXml puts Position back where it was, so the BDEResponse gets the
                    // stream from the start. The caller then owns the stream.
                    Stream responseStream = await content.ReadAsStreamAsync();
                    if (Logger.IsInfoEnabled)
                    {
                        Logger.Info("Execute BDE response:'" + bdeName + "' method:'" + bdeMethod + "' returnValue:" + bdeReturnValue);
                        Logger.Info(ToPrettyXml(responseStream));
                    }
                    return new BDEResponse(responseStream, bdeReturnValue);
                }

                HttpStatusCode statusCode = response.StatusCode;
                switch (statusCode)
                {
                    case HttpStatusCode.InternalServerError:
                        {
                            // This is an error response
                            // the content should be an xml
                            ServerException serverException = await handleErrorResponseAsync(content);
                            throw serverException;
                        }
                    default:
                        response.EnsureSuccessStatusCode();
                        break;
                }
            }
            // EnsureSuccessStatusCode throws for every non-success code, so the switch never lets
            // control reach this return.
            return null;
        }

        /// <summary>
        /// Follows the same rewind, log, connection check and error mapping as ExecuteBDEAsync, but
        /// sends a fixed "dllcall" query and returns the raw response stream with no return-value
        /// header.
        /// </summary>
        public async Task<Stream> ExecuteDLLAsync(Stream requestStream)
        {
            requestStream.Position = 0;

            if (Logger.IsInfoEnabled)
            {
                Logger.Info("Execute DLL:");
                Logger.Info(ToPrettyXml(requestStream));
            }

            if (!Connected)
            {
                throw new System.InvalidOperationException("Not connected");
            }

            String query = "?method=dllcall";

            using (StreamContent requestContent = new StreamContent(requestStream))
            {
                HttpResponseMessage response = await m_httpClient.PostAsync(query, requestContent);

                var content = response.Content;
                if (response.IsSuccessStatusCode)
                {
                    Stream responseStream = await content.ReadAsStreamAsync();
                    if (Logger.IsInfoEnabled)
                    {
                        Logger.Info("Execute DLL response:");
                        Logger.Info(ToPrettyXml(responseStream));
                    }
                    return responseStream;
                }

                HttpStatusCode statusCode = response.StatusCode;
                switch (statusCode)
                {
                    case HttpStatusCode.InternalServerError:
                        {
                            // This is an error response
                            // the content should be an xml
                            ServerException serverException = await handleErrorResponseAsync(content);
                            throw serverException;
                        }
                    default:
                        response.EnsureSuccessStatusCode();
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// The finally block disposes the download stream even when copying fails, while ostream
        /// stays open at the end of what was written. Server errors raised by OpenForReadAsync pass
        /// through unchanged.
        /// </summary>
        public async Task DownloadFromServerAsync(String fileName, Stream ostream)
        {
            Stream istream = await this.OpenForReadAsync(fileName);
            try
            {
                await istream.CopyToAsync(ostream);
            }
            finally
            {
                if (istream != null)
                {
                    istream.Dispose();
                }
            }
        }

        /// <summary>
        /// Unlike the execute methods, this does not rewind istream, so the upload starts from its
        /// current position. The request content disposes istream when the block ends. The reply
        /// body, read as text, is returned as the server's name for the stored file.
        /// </summary>
        public async Task<String> UploadToServerAsync(Stream istream)
        {

            Logger.Info("UploadToServerAsync");

            if (!Connected)
            {
                throw new System.InvalidOperationException("Not connected");
            }

            String query = "?method=file_upload";

            using (StreamContent requestContent = new StreamContent(istream))
            {
                HttpResponseMessage response = await m_httpClient.PostAsync(query, requestContent);

                var content = response.Content;
                if (response.IsSuccessStatusCode)
                {
                    String file = await content.ReadAsStringAsync();
                    Logger.Info("Uploaded file:"+file);
                    return file;
                }

                HttpStatusCode statusCode = response.StatusCode;
                switch (statusCode)
                {
                    case HttpStatusCode.InternalServerError:
                        {
                            // This is an error response
                            // the content should be an xml
                            ServerException serverException = await handleErrorResponseAsync(content);
                            throw serverException;
                        }
                    default:
                        response.EnsureSuccessStatusCode();
                        break;
                }
            }
            return "";
        }

        /// <summary>
        /// ResponseHeadersRead hands back the body as a stream without buffering it first, so large
        /// files stream straight to the caller. The filename is escaped, so "a b&amp;c" is sent as
        /// "a%20b%26c". Disposing the returned stream is left to the caller.
        /// </summary>
        private async Task<Stream> OpenForReadAsync(String filename)
        {
            Logger.Info("OpenForReadAsync file:"+filename);
            if (!Connected)
            {
                throw new System.InvalidOperationException("Not connected");
            }
            String query = "?method=file_download&filename=" + Uri.EscapeDataString(filename);

            HttpResponseMessage response = await m_httpClient.GetAsync(query, HttpCompletionOption.ResponseHeadersRead);

            var content = response.Content;
            if (response.IsSuccessStatusCode)
            {
                Stream fileStream = await content.ReadAsStreamAsync();
                Logger.Info("OpenForReadAsync succeeds");
                return fileStream;
            }

            HttpStatusCode statusCode = response.StatusCode;
            switch (statusCode)
            {
                case HttpStatusCode.InternalServerError:
                    {
                        // This is an error response
                        // the content should be an xml
                        ServerException serverException = await handleErrorResponseAsync(content);
                        throw serverException;
                    }
                default:
                    response.EnsureSuccessStatusCode();
                    break;
            }
            return null;
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so each caller throws it at its own call
        /// site. A body that is not valid ErrorResponse XML makes XmlSerializer throw
        /// InvalidOperationException, which then surfaces in place of a ServerException.
        /// </summary>
        private async Task<ServerException> handleErrorResponseAsync(HttpContent content)
        {
            var serializer = new XmlSerializer(typeof(ErrorResponse));
            using (System.IO.Stream errorStream = await content.ReadAsStreamAsync())
            {
                ErrorResponse errorResponse = serializer.Deserialize(errorStream) as ErrorResponse;
                if (errorResponse != null)
                {
                    ServerException serverException = new ServerException(errorResponse);
                    return serverException;
                }
                else
                {
                    ServerException serverException = new ServerException("Unknown InternalServerError");
                    return serverException;
                }
            }
        }

        /// <summary>
        /// Both null and "" fail, and the message names the property so the caller can tell which
        /// setting is missing.
        /// </summary>
        private void checkMandatoryProperty(string propertyValue, string propertyName)
        {
            if (String.IsNullOrEmpty(propertyValue))
            {
                throw new System.InvalidOperationException("Missing property value for property:" + propertyName);
            }
        }

        /// <summary>
        /// For Tenant "t1", Environment "prod env", Company 100 and no Command, the result is
        /// "?method=connect&amp;tenant=t1&amp;environment=prod%20env&amp;company=100". An empty
        /// Tenant and Company -1 are left out. Environment was already checked as non-empty by
        /// ConnectAsync.
        /// </summary>
        private String CreateConnectQuery()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("?method=connect");
            if (!String.IsNullOrEmpty(Tenant))
            {
                sb.Append("&tenant=").Append(Uri.EscapeDataString(Tenant));
            }
            // Tenant, Environment and Command are URL-escaped, so spaces and '&' in them cannot split
            // the query.
            sb.Append("&environment=").Append(Uri.EscapeDataString(Environment));
            if (Company != -1)
            {
                sb.Append("&company=").Append(Company);
            }
            if (!String.IsNullOrEmpty(Command))
            {
                sb.Append("&command=").Append(Uri.EscapeDataString(Command));
            }
            return sb.ToString();
        }


        /// <summary>
        /// Re-indents a stream's XML for the log and then restores Position, so callers can still
        /// send or return the same stream. Fragment conformance accepts content with several
        /// top-level elements. The reader is not disposed, so the input stream stays open. A
        /// malformed payload makes the reader throw XmlException, which surfaces from the calling
        /// method while info logging is on.
        /// </summary>
        private String ToPrettyXml(Stream input)
        {
            long pos = input.Position;

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            XmlReader reader = XmlReader.Create(input, readerSettings);

            StringBuilder output = new StringBuilder();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;

            using (XmlWriter writer = XmlWriter.Create(output, writerSettings))
            {
                writer.WriteNode(reader, false);
            }

            input.Position = pos;

            return output.ToString();
        }
    }
}
