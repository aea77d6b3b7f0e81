// Stand-in for the SPC server's host: Kestrel on loopback serving the OData feed, the SOAP services, the defect
// definitions, the images and the badge from an in-memory store read from the data file at each start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using InspectionState = Peldevio.AOI.SPC.InspectionState;

namespace SpcServer
{
    public static class SpcServerHost
    {
        static readonly string BaseDirectory = Path.GetDirectoryName(typeof(SpcServerHost).Assembly.Location);

        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAAAAADhZOFXAAAADklEQVR42mP4DwUMlDEA98A/wa9cD80AAAAASUVORK5CYII=");

        // Starts a server for in-process use; the bound address is in app.Urls.
        public static WebApplication Start(string url = "http://127.0.0.1:0", string version = null,
            string requiredClientVersion = null, int pageSize = 50, string dataFile = null)
        {
            var args = new List<string> { "--urls", url, "--page-size", pageSize.ToString(CultureInfo.InvariantCulture) };
            if (version != null)
                args.AddRange(new[] { "--server-version", version });
            if (requiredClientVersion != null)
                args.AddRange(new[] { "--required-client-version", requiredClientVersion });
            if (dataFile != null)
                args.AddRange(new[] { "--data-file", dataFile });
            var app = Build(args.ToArray());
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        // Options: --urls (default http://127.0.0.1:5080), --server-version (1.4.22.0), --required-client-version
        // (1.0.0.0), --data-file (inspections.json beside the program), --page-size (50).
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var config = builder.Configuration;
            if (string.IsNullOrEmpty(config["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            var version = config["server-version"] ?? "1.4.22.0";
            var requiredClientVersion = config["required-client-version"] ?? "1.0.0.0";
            var pageSize = int.Parse(config["page-size"] ?? "50", CultureInfo.InvariantCulture);
            if (pageSize < 1)
                throw new ArgumentException("--page-size must be at least 1.");
            var store = new Store(config["data-file"] ?? Path.Combine(BaseDirectory, "inspections.json"));

            var app = builder.Build();
            app.MapGet("/spcservice.svc/{set}", ctx => ODataFeed.HandleAsync(ctx, store, pageSize));
            foreach (var service in SoapServices.Services)
                app.MapPost("/" + service.Address, ctx => SoapServices.HandleAsync(ctx, service, store, version, requiredClientVersion));
            app.MapGet("/config/defectdefinitions", async ctx =>
            {
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                await ctx.Response.SendFileAsync(Path.Combine(BaseDirectory, "defectdefinitions.xml"));
            });
            app.MapGet("/images/{type}/{id}", async ctx =>
            {
                var type = (string)ctx.Request.RouteValues["type"];
                byte[] content = null;
                if (Guid.TryParse((string)ctx.Request.RouteValues["id"], out var id))
                    lock (store)
                    {
                        var image = store.Inspections.SelectMany(i => Store.Descendants(i, "Inspection"))
                            .FirstOrDefault(d => d.Type == type && Guid.TryParse(Store.Get<string>(d.E, "Id"), out var g) && g == id).E;
                        if (image != null)
                            content = Store.Get<byte[]>(image, "Content") ?? BlankPng;
                    }
                if (content == null)
                {
                    ctx.Response.StatusCode = 404;
                    return;
                }
                ctx.Response.ContentType = "image/png";
                await ctx.Response.Body.WriteAsync(content);
            });
            app.MapGet("/badge/availables", async ctx =>
            {
                int waiting;
                lock (store)
                    waiting = store.Inspections.Count(i => Store.Get<short>(i, "State") == InspectionState.Alarmed);
                ctx.Response.ContentType = "text/xml; charset=utf-8";
                await ctx.Response.WriteAsync($"<badge value=\"{waiting}\"/>");
            });
            return app;
        }
    }
}
