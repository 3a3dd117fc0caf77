// Stand-in for the game server, the account directories, the payment server and the bundle and
// image downloads: no game rules, each request is answered with the JSON file for its path in a
// data folder, and art is answered blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Servers
{
    /// <summary>
    /// Listens on a loopback port picked at Start and records each request (path with any
    /// ";jsessionid=" suffix cut off, that id, and the form fields) under a lock, so Requests can
    /// copy them while requests still arrive. A path ending in .unity3d, .png, .jpg or .jpeg gets
    /// the five bytes "blank". Any other path gets its JSON file with "$SELF" replaced by this
    /// server's host and port, or a 404 if there is no file. Lookup tries dataFolder, then
    /// sharedFolder. path@field=value.json beats path.json when the form holds that field with that
    /// value, and variants are tried in ordinal name order.
    /// </summary>
    public class GameServer
    {
        /// <summary>One request as the server got it: the path without ";jsessionid=...", that session id (or null) and the form fields.</summary>
        public class Request
        {
            public string Method;
            public string Path;
            public string Session;
            public Dictionary<string, string> Form;
        }

        static readonly byte[] Blank = { (byte)'b', (byte)'l', (byte)'a', (byte)'n', (byte)'k' };
        static readonly string[] BlankEndings = { ".unity3d", ".png", ".jpg", ".jpeg" };

        readonly string dataFolder, sharedFolder;
        readonly TextWriter log;
        readonly List<Request> requests = new List<Request>();
        WebApplication app;
        string self;

        public GameServer(string dataFolder, TextWriter log)
        {
            this.dataFolder = dataFolder;
            this.log = log;
        }

        /// <summary>Another game world: its own files in dataFolder, the others from sharedFolder.</summary>
        public GameServer(string dataFolder, string sharedFolder, TextWriter log) : this(dataFolder, log)
        {
            this.sharedFolder = sharedFolder;
        }

        /// <summary>"http://127.0.0.1:PORT" once started.</summary>
        public string BaseAddress { get { return "http://" + self; } }

        /// <summary>A copy of the requests got so far, oldest first.</summary>
        public List<Request> Requests { get { lock (requests) return new List<Request>(requests); } }

        public void Start()
        {
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().UseUrls("http://127.0.0.1:0");
            app = builder.Build();
            app.Run(Answer);
            app.StartAsync().GetAwaiter().GetResult();
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            self = new Uri(address).Authority;
        }

        public void Stop()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            app = null;
        }

        async Task Answer(HttpContext context)
        {
            string path = context.Request.Path.Value;
            int cut = path.IndexOf(';');
            string session = cut >= 0 && path.Substring(cut).StartsWith(";jsessionid=") ? path.Substring(cut + 12) : null;
            if (cut >= 0) path = path.Substring(0, cut);
            var form = new Dictionary<string, string>();
            if (context.Request.HasFormContentType)
                foreach (var field in await context.Request.ReadFormAsync())
                    form[field.Key] = field.Value.ToString();
            lock (requests) requests.Add(new Request { Method = context.Request.Method, Path = path, Session = session, Form = form });
            Log(context.Request.Method + " " + path + string.Concat(form.Select(f => " " + f.Key + "=" + Cut(f.Value))));

            if (BlankEndings.Any(e => path.EndsWith(e, StringComparison.OrdinalIgnoreCase)))
            {
                context.Response.ContentType = "application/octet-stream";
                await context.Response.Body.WriteAsync(Blank);
                return;
            }
            string file = FindFile(dataFolder, path.TrimStart('/'), form) ?? (sharedFolder == null ? null : FindFile(sharedFolder, path.TrimStart('/'), form));
            if (file == null)
            {
                Log("404 no data file " + path.TrimStart('/') + ".json");
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(File.ReadAllText(file).Replace("$SELF", self));
        }

        /// <summary>A variant "path@field=value.json" whose field the form has with that value wins over "path.json".</summary>
        static string FindFile(string dataFolder, string path, Dictionary<string, string> form)
        {
            string file = Path.Combine(dataFolder, path);
            string folder = Path.GetDirectoryName(file), name = Path.GetFileName(file);
            if (name.Length > 0 && Directory.Exists(folder))
            {
                foreach (string variant in Directory.GetFiles(folder, name + "@*.json").OrderBy(f => f, StringComparer.Ordinal))
                {
                    string condition = Path.GetFileNameWithoutExtension(variant).Substring(name.Length + 1);
                    int eq = condition.IndexOf('=');
                    string value;
                    if (eq > 0 && form.TryGetValue(condition.Substring(0, eq), out value) && value == condition.Substring(eq + 1))
                        return variant;
                }
            }
            return File.Exists(file + ".json") ? file + ".json" : null;
        }

        static string Cut(string value)
        {
            return value.Length > 80 ? value.Substring(0, 80) + "..." : value;
        }

        void Log(string line)
        {
            lock (log) log.WriteLine((sharedFolder == null ? "[game] " : "[game " + Path.GetFileName(dataFolder) + "] ") + line);
        }
    }
}
