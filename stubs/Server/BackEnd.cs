// Stand-in for Fenlevel's back end (its content host and its AWS Lambda functions): a plain HTTP
// server on 127.0.0.1. Written from the app's callers for Fenlevel, not the maker's code.
//   GET  /                       "ok": the app's connection check
//   GET  /<file>                 a file of the content folder (404 if missing)
//   POST /lambda/<FunctionName>  runs functions[FunctionName] on the request body (the Lambda
//                                payload); the reply body is the function's JSON result, as the
//                                Lambda service returns it. See AmazonLambdaClient.ServiceURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Fenlevel.Server
{
    public class BackEnd
    {
        /// <summary>
        /// The Lambda functions by name: request JSON in, result JSON out (exactly the reply
        /// body). They run one at a time (under a lock on Store), so they may read and change Store
        /// freely and call Store.Save(). One that throws answers as a failed Lambda function does.
        /// An unknown name answers a function error too.
        /// </summary>
        public readonly Dictionary<string, Func<string, string>> functions = new Dictionary<string, Func<string, string>>();

        public JsonStore Store { get; private set; }
        public string ContentFolder { get; private set; }
        public string BaseUrl { get; private set; }

        HttpListener listener;

        /// <summary>Starts listening (port 0: a free one) and returns the base URL, "http://127.0.0.1:PORT/".</summary>
        public string Start(string contentFolder, string storeFile, int port = 0)
        {
            ContentFolder = Path.GetFullPath(contentFolder);
            Store = new JsonStore(storeFile);
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 10) { l.Close(); continue; }
                listener = l;
                BaseUrl = "http://127.0.0.1:" + p + "/";
                break;
            }
            Task.Run(() => Accept(listener));
            return BaseUrl;
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Accept(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext context;
                try { context = await l.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }   // stopped
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                string method = context.Request.HttpMethod;
                if (method == "POST" && path.StartsWith("lambda/", StringComparison.Ordinal))
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    Invoke(path.Substring("lambda/".Length), body, response);
                }
                else if (path == "" && method == "GET")
                    Send(response, 200, "text/plain", "ok");   // the app's connection check
                else if (method == "GET" || method == "HEAD")
                    SendFile(path, response, method == "HEAD");
                else
                    Send(response, 405, "text/plain", "method not allowed");
            }
            catch (Exception e)
            {
                try { Send(response, 500, "text/plain", e.Message); } catch (Exception) { }
            }
        }

        void Invoke(string functionName, string request, HttpListenerResponse response)
        {
            Func<string, string> function;
            string result;
            lock (Store)
            {
                if (!functions.TryGetValue(functionName, out function))
                {
                    SendFunctionError(response, "ResourceNotFoundException", "Function not found: " + functionName);
                    return;
                }
                try { result = function(request); }
                catch (Exception e)
                {
                    SendFunctionError(response, e.GetType().Name, e.Message);
                    return;
                }
            }
            Send(response, 200, "application/json", result ?? "null");
        }

        /// <summary>A failed function as Lambda reports it: HTTP 200, X-Amz-Function-Error, a JSON error body.</summary>
        static void SendFunctionError(HttpListenerResponse response, string errorType, string message)
        {
            var error = new JsonObject { ["errorMessage"] = message, ["errorType"] = errorType };
            response.Headers["X-Amz-Function-Error"] = "Unhandled";
            Send(response, 200, "application/json", error.ToJsonString());
        }

        void SendFile(string path, HttpListenerResponse response, bool headOnly)
        {
            string file = Path.GetFullPath(Path.Combine(ContentFolder, path));
            bool inside = file.StartsWith(ContentFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            if (path.Length == 0 || !inside || !File.Exists(file))
            {
                Send(response, 404, "text/plain", "not found: " + path);
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            string type = Path.GetExtension(file).Equals(".json", StringComparison.OrdinalIgnoreCase) ? "application/json" : "application/octet-stream";
            Send(response, 200, type, headOnly ? new byte[0] : bytes);
        }

        static void Send(HttpListenerResponse response, int status, string type, string body)
        {
            Send(response, status, type, Encoding.UTF8.GetBytes(body));
        }

        static void Send(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// A JSON text as a JSON string literal, the shape AuthManager's functions return (it reads
        /// the string back as a JSON parser does): only quotes, backslashes and control characters
        /// are escaped.
        /// </summary>
        public static string AsJsonString(string json)
        {
            return JsonSerializer.Serialize(json, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

    /// <summary>The back end's data: one JSON object kept in a file (or in memory if the file is null).</summary>
    public class JsonStore
    {
        readonly string file;

        public JsonStore(string file)
        {
            this.file = file;
            Load();
        }

        public JsonObject Root { get; private set; }

        /// <summary>Reads the file; a missing or empty file gives an empty object.</summary>
        public void Load()
        {
            Root = file != null && File.Exists(file) && new FileInfo(file).Length > 0
                ? JsonNode.Parse(File.ReadAllText(file)).AsObject()
                : new JsonObject();
        }

        public void Save()
        {
            if (file == null) return;
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(folder);
            string temp = file + ".tmp";
            File.WriteAllText(temp, Root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            File.Move(temp, file, true);
        }
    }
}
