// Stand-in for the app's backend (a server that can't be had here): a small server on 127.0.0.1
// at a free port. It keeps request bodies in memory by path (POST and PUT store and echo, GET
// returns, DELETE removes, 404 where absent); answers a form post, url-encoded or multipart, with
// the fields and files it received, as JSON, keeping each file under the post's path plus its
// name; and, when given a token, answers 401 to a request without that bearer token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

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

            var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            var contentType = request.ContentType ?? "";
            if (request.Method == "POST" && (contentType.StartsWith("multipart/form-data") || contentType.StartsWith("application/x-www-form-urlencoded")))
            {
                await context.Response.WriteAsJsonAsync(ReadForm(path, contentType, body.ToArray()));
                return;
            }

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

        Form ReadForm(string path, string contentType, byte[] body)
        {
            var form = new Form();
            if (contentType.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (var pair in QueryHelpers.ParseQuery(Encoding.UTF8.GetString(body)))
                    form.Fields[pair.Key] = pair.Value;
                return form;
            }

            // Parts lie between boundary lines, whose line ends may be CRLF or LF alone; the body
            // may end on a plain boundary line instead of the closing "--" one.
            var boundary = Encoding.ASCII.GetBytes("--" + HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(contentType).Boundary));
            var start = body.AsSpan().IndexOf(boundary);
            while (start >= 0)
            {
                var from = start + boundary.Length;
                var length = body.AsSpan(from).IndexOf(boundary);
                var part = body.AsSpan(from, length < 0 ? body.Length - from : length);
                if (part.StartsWith("--"u8))
                    break;
                ReadPart(TrimLineEnds(part), path, form);
                start = length < 0 ? -1 : from + length;
            }
            return form;
        }

        void ReadPart(ReadOnlySpan<byte> part, string path, Form form)
        {
            var headerEnd = part.IndexOf("\n\n"u8);
            var separator = 2;
            var crlfEnd = part.IndexOf("\r\n\r\n"u8);
            if (crlfEnd >= 0 && (headerEnd < 0 || crlfEnd < headerEnd))
                (headerEnd, separator) = (crlfEnd, 4);
            if (headerEnd < 0)
                return;

            ContentDispositionHeaderValue disposition = null;
            var type = "text/plain";
            foreach (var line in Encoding.UTF8.GetString(part[..headerEnd]).Split('\n'))
            {
                var colon = line.IndexOf(':');
                var value = line[(colon + 1)..].Trim();
                if (line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    disposition = ContentDispositionHeaderValue.Parse(value);
                else if (line.StartsWith("Content-Type", StringComparison.OrdinalIgnoreCase))
                    type = value;
            }
            var content = part[(headerEnd + separator)..].ToArray();
            var name = HeaderUtilities.RemoveQuotes(disposition.Name).ToString();
            if (disposition.FileName.HasValue)
            {
                var fileName = HeaderUtilities.RemoveQuotes(disposition.FileName).ToString();
                store[path + "/" + fileName] = (content, type);
                form.Files.Add(new FormFile(name, fileName, type, content.Length));
            }
            else
            {
                form.Fields[name] = Encoding.UTF8.GetString(content);
            }
        }

        static ReadOnlySpan<byte> TrimLineEnds(ReadOnlySpan<byte> part)
        {
            if (part.StartsWith("\r\n"u8)) part = part[2..];
            else if (part.StartsWith("\n"u8)) part = part[1..];
            if (part.EndsWith("\r\n"u8)) return part[..^2];
            return part.EndsWith("\n"u8) ? part[..^1] : part;
        }
    }
}
