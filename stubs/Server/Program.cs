// Stand-in for the game server: the console program. It listens on http://127.0.0.1:<port>/,
// reads the client's encrypted form posts (DataCtrl.POSTAsync: i = IV, d = RJ256 text of the JSON
// args) with the project's own AESCryptWeb, answers them from Api's path table with plain JSON,
// and serves the asset server's files of AssetBundles/ at /AssetBundles/<relative path>.
//
// Settings (environment variables):
//   GAME_SERVER_PORT       port to listen on (default 8931; the argument --port N wins)
//   GAME_SERVER_STATE      folder of state.json, the users' state (default ./stubs/Server/state);
//                          while a file "maintenance" is there, every path answers return_cd 900
//   GAME_ASSETBUNDLES_DIR  folder served at /AssetBundles/ (default: the first AssetBundles/
//                          folder found in the current dir or its parents)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using VALVINOR.Security;
using Obj = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
    internal static class Program
    {
        /// <summary>The key DataCtrl encrypts with (src/DataCtrl.cs, ENCRIPT_KEY).</summary>
        private const string ENCRIPT_KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        private static Api s_Api;
        private static string s_AssetBundlesDir;

        private static int Main(string[] args)
        {
            int port = 8931;
            int n;
            var env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(env) && int.TryParse(env, out n)) port = n;
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port" && int.TryParse(args[i + 1], out n)) port = n;

            var stateDir = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
            if (string.IsNullOrEmpty(stateDir)) stateDir = Path.Combine(Directory.GetCurrentDirectory(), "stubs", "Server", "state");
            s_AssetBundlesDir = Environment.GetEnvironmentVariable("GAME_ASSETBUNDLES_DIR");
            if (string.IsNullOrEmpty(s_AssetBundlesDir)) s_AssetBundlesDir = FindAssetBundles();

            var dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var baseUrl = "http://127.0.0.1:" + port + "/";
            s_Api = new Api(new Store(dataDir, stateDir), baseUrl);

            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            try { listener.Start(); }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot listen on " + baseUrl + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("state: " + Path.GetFullPath(stateDir));
            Console.WriteLine("asset bundles: " + (s_AssetBundlesDir ?? "(none found)"));
            Console.WriteLine("listening on " + baseUrl);

            // One request at a time: the state is never touched by two requests at once.
            while (true)
            {
                var context = listener.GetContext();
                try { Handle(context); }
                catch (Exception e)
                {
                    Console.Error.WriteLine("error: " + e);
                    try { Send(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch { }
                }
            }
        }

        private static string FindAssetBundles()
        {
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, "AssetBundles");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        private static void Handle(HttpListenerContext iContext)
        {
            var request = iContext.Request;
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);

            if (request.HttpMethod == "GET" && path.StartsWith("/AssetBundles/", StringComparison.Ordinal))
            {
                ServeFile(iContext.Response, path.Substring("/AssetBundles/".Length));
                return;
            }
            if (request.HttpMethod == "GET" && path.StartsWith("/web/", StringComparison.Ordinal))
            {
                // The web pages (terms, help) the client opens in its web view.
                Console.WriteLine("GET " + path);
                var page = "<html><body><p>" + WebUtility.HtmlEncode(path.Substring(5)) + "</p></body></html>";
                Send(iContext.Response, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(page));
                return;
            }
            if (request.HttpMethod == "GET" && path.StartsWith("/eventbanners/", StringComparison.Ordinal))
            {
                // An event's banner image (Sc14SelectMap): blank, as the art is.
                Console.WriteLine("GET " + path);
                Send(iContext.Response, 200, "image/png", new byte[0]);
                return;
            }
            if (request.HttpMethod == "GET" && path == "/collect")
            {
                // Analytics hits (GoogleAnalyticsSender) end here: taken and dropped.
                Console.WriteLine("GET /collect (analytics hit)");
                Send(iContext.Response, 200, "text/plain", new byte[0]);
                return;
            }
            if (request.HttpMethod != "POST")
            {
                Console.WriteLine(request.HttpMethod + " " + path + " -> 404");
                Send(iContext.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var form = ParseForm(request.ContentType, body);
            string argsText = "{}";
            string iv, data;
            if (form.TryGetValue("i", out iv) && form.TryGetValue("d", out data))
                argsText = AESCryptWeb.DecryptRJ256(ENCRIPT_KEY, iv, data).TrimEnd('\0');
            var args = Json.O(Json.Parse(argsText)) ?? new Obj();

            // Relative calls arrive as /api/<path> (AppCtrl.apiPath ends in /api/), and so does the
            // absolute base-URL call .../api/ss/gul.
            var apiPath = path.StartsWith("/api/", StringComparison.Ordinal) ? path.Substring(5) : path.TrimStart('/');
            Console.WriteLine("POST " + path + " args=" + argsText);
            var reply = s_Api.Answer(apiPath, args);
            var text = Json.Write(reply);
            Console.WriteLine("  -> " + (text.Length > 300 ? text.Substring(0, 300) + "... (" + text.Length + " chars)" : text));
            Send(iContext.Response, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        private static void ServeFile(HttpListenerResponse iResponse, string iRelative)
        {
            string file = null;
            if (s_AssetBundlesDir != null)
            {
                var root = Path.GetFullPath(s_AssetBundlesDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                var full = Path.GetFullPath(Path.Combine(root, iRelative));
                if (full.StartsWith(root, StringComparison.Ordinal) && File.Exists(full)) file = full;
            }
            // A bundle the manifest names (WWW.LoadFromCacheOrDownload of "<bundle>") is there, with
            // no file of its own: its art is blank and its data files are served one by one.
            bool bundle = file == null && IsBundle(iRelative);
            Console.WriteLine("GET /AssetBundles/" + iRelative + (bundle ? " (bundle)" : file == null ? " -> 404" : ""));
            if (bundle) Send(iResponse, 200, "application/octet-stream", new byte[0]);
            else if (file == null) Send(iResponse, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            else Send(iResponse, 200, "application/octet-stream", File.ReadAllBytes(file));
        }

        private static bool IsBundle(string iName)
        {
            var manifest = s_AssetBundlesDir == null ? null : Path.Combine(s_AssetBundlesDir, "AssetBundles.manifest.json");
            if (manifest == null || !File.Exists(manifest)) return false;
            var bundles = ((Obj)Json.Parse(File.ReadAllText(manifest)))["bundles"] as List<object>;
            return bundles != null && bundles.OfType<Obj>().Any(b => string.Equals(b["name"] as string, iName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The fields of a urlencoded or multipart form body.</summary>
        private static Dictionary<string, string> ParseForm(string iContentType, string iBody)
        {
            var fields = new Dictionary<string, string>();
            const string marker = "boundary=";
            if (iContentType != null && iContentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && iContentType.Contains(marker))
            {
                var boundary = "--" + iContentType.Substring(iContentType.IndexOf(marker, StringComparison.Ordinal) + marker.Length).Trim('"', ' ');
                foreach (var part in iBody.Split(new[] { boundary }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    int name = part.IndexOf("name=\"", StringComparison.Ordinal);
                    if (split < 0 || name < 0 || name > split) continue;
                    name += 6;
                    var key = part.Substring(name, part.IndexOf('"', name) - name);
                    var value = part.Substring(split + 4);
                    if (value.EndsWith("\r\n", StringComparison.Ordinal)) value = value.Substring(0, value.Length - 2);
                    fields[key] = value;
                }
                return fields;
            }
            foreach (var pair in iBody.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                fields[Decode(pair.Substring(0, eq))] = Decode(pair.Substring(eq + 1));
            }
            return fields;
        }

        private static string Decode(string iText)
        {
            return Uri.UnescapeDataString(iText.Replace('+', ' '));
        }

        private static void Send(HttpListenerResponse iResponse, int iStatus, string iContentType, byte[] iBytes)
        {
            iResponse.StatusCode = iStatus;
            iResponse.ContentType = iContentType;
            iResponse.ContentLength64 = iBytes.Length;
            iResponse.OutputStream.Write(iBytes, 0, iBytes.Length);
            iResponse.OutputStream.Close();
        }
    }
}
