// Stand-in for the app's backend (a server that can't be had here): a small server on 127.0.0.1
// at a free port. It keeps request bodies in memory by path (POST and PUT store and echo, GET
// returns, DELETE removes, 404 where absent); answers a form post, url-encoded or multipart (read
// by ASP.NET Core's own form reader), with the fields and files it received, as JSON, keeping each
// file under the post's path plus its name; and, when given a token, answers 401 to a request
// without that bearer token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs
{
    public sealed class Backend : IAsyncDisposable
    {
        readonly WebApplication app;
        readonly ConcurrentDictionary<string, (byte[] Body, string ContentType)> store = new();

        Backend(WebApplication app, string token)
        {
            this.app = app;
            Token = token;
            app.Run(Handle);
        }

        /// <summary>
        /// The server's address, such as http://127.0.0.1:5123, without a closing slash.
        /// </summary>
        public string Url => app.Urls.First();

        /// <summary>
        /// When set, a request without "Authorization: Bearer Token" is answered 401.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Each request received, with its headers.
        /// </summary>
        public List<Received> Requests { get; } = new();

        public record Received(string Method, string Path, Dictionary<string, string> Headers);

        public static async Task<Backend> StartAsync(string token = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            var backend = new Backend(builder.Build(), token);
            await backend.app.StartAsync();
            return backend;
        }

        public ValueTask DisposeAsync() => app.DisposeAsync();

        async Task Handle(HttpContext context)
        {
            var request = context.Request;
            var path = request.Path.Value;
            lock (Requests)
                Requests.Add(new Received(request.Method, path, request.Headers.ToDictionary(h => h.Key, h => h.Value.ToString())));
            if (Token != null && request.Headers.Authorization != "Bearer " + Token)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await context.Response.WriteAsync("token required");
                return;
            }

            if (request.Method == "POST" && request.HasFormContentType)
            {
                await context.Response.WriteAsJsonAsync(await ReadForm(request, path));
                return;
            }
            var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            var contentType = request.ContentType ?? "";

            (byte[] Body, string ContentType) item;
            switch (request.Method)
            {
                case "POST":
                case "PUT":
                    item = store[path] = (body.ToArray(), contentType);
                    break;
                case "GET" when store.TryGetValue(path, out item):
                case "DELETE" when store.TryRemove(path, out item):
                    break;
                default:
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    await context.Response.WriteAsync("not found: " + path);
                    return;
            }
            context.Response.ContentType = item.ContentType;
            await context.Response.Body.WriteAsync(item.Body);
        }

        public class Form
        {
            public Dictionary<string, string> Fields { get; } = new();
            public List<FormFile> Files { get; } = new();
        }

        public record FormFile(string Name, string FileName, string ContentType, int Size);

        async Task<Form> ReadForm(HttpRequest request, string path)
        {
            var form = new Form();
            var received = await request.ReadFormAsync();
            foreach (var field in received)
                form.Fields[field.Key] = field.Value;
            foreach (var file in received.Files)
            {
                var content = new MemoryStream();
                await file.CopyToAsync(content);
                store[path + "/" + file.FileName] = (content.ToArray(), file.ContentType);
                form.Files.Add(new FormFile(file.Name, file.FileName, file.ContentType, (int)file.Length));
            }
            return form;
        }
    }
}
