// Stands in for the game's web server (eggweb REST under /eggweb/rest/) and for the "more apps" icon
// server. Requests come through an HTTP proxy setting, so targets arrive in absolute form
// (http://203.0.113.10:8080/eggweb/rest/...); only the path is used.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;

namespace Server {
    public static class EggServer {
        const string Api = "/eggweb/rest/";
        static readonly Regex IconPath = new Regex(@"/Icon/Icon_(\d+)/(url\.txt|icon\.png)$");
        static readonly FileExtensionContentTypeProvider ContentTypes = new FileExtensionContentTypeProvider();

        /// <summary>Builds and starts the server on 127.0.0.1:port (0 picks a free port; read app.Urls).</summary>
        public static WebApplication Start(int port) {
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseKestrelCore();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            builder.Logging.AddConsole().SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();

            var store = new EggStore(Path.Combine(AppContext.BaseDirectory, "data", "seed.json"));
            string www = Path.Combine(AppContext.BaseDirectory, "www");
            byte[] icon = BlankPng(64, 64);
            app.Run(context => Handle(context, store, www, icon));
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static async Task Handle(HttpContext context, EggStore store, string www, byte[] icon) {
            string path = context.Request.Path.Value ?? "";
            if (path.StartsWith(Api, StringComparison.Ordinal)) {
                var form = new Dictionary<string, string>();
                if (context.Request.HasFormContentType) {
                    foreach (var field in await context.Request.ReadFormAsync()) { form[field.Key] = field.Value.ToString(); }
                }
                try {
                    await Send(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(store.Call(path.Substring(Api.Length), form)));
                }
                catch (ApiError error) {
                    await Send(context, error.Status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(error.Message));
                }
                return;
            }

            Match icons = IconPath.Match(path);
            if (icons.Success && icons.Groups[2].Value == "url.txt") {
                await Send(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("http://more.example/apps/" + icons.Groups[1].Value));
                return;
            }
            if (icons.Success) {
                await Send(context, 200, "image/png", icon);
                return;
            }

            string file = Path.Combine(www, path.TrimStart('/'));
            if (!File.Exists(file)) {
                await Send(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found: " + path));
                return;
            }
            if (!ContentTypes.TryGetContentType(file, out string type)) { type = "application/octet-stream"; }
            await Send(context, 200, type, await File.ReadAllBytesAsync(file));
        }

        static Task Send(HttpContext context, int status, string type, byte[] body) {
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength = body.Length;
            return context.Response.Body.WriteAsync(body, 0, body.Length);
        }

        /// <summary>A white RGB PNG of the given size: zlib-deflated rows plus CRC32-checked chunks.</summary>
        static byte[] BlankPng(int width, int height) {
            var rows = new MemoryStream();
            for (int y = 0; y < height; y++) {
                rows.WriteByte(0); // filter: none
                for (int x = 0; x < width * 3; x++) { rows.WriteByte(255); }
            }
            var packed = new MemoryStream();
            using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal, true)) { rows.WriteTo(zlib); }

            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(0), width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; // bit depth
            header[9] = 2; // colour type: RGB

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data) {
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            BinaryPrimitives.WriteUInt32BigEndian(number, Crc32(typed));
            png.Write(number);
        }

        static uint Crc32(byte[] bytes) {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes) {
                crc ^= b;
                for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            }
            return ~crc;
        }
    }
}
