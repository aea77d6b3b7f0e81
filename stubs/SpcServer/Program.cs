// Stand-in for the SPC server's executable: serves until stopped (Ctrl+C). See SpcServerHost for the options.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace SpcServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            var app = SpcServerHost.Build(args);
            app.Start();
            foreach (var url in app.Urls)
                Console.WriteLine("SPC server stand-in listening on " + url);
            app.WaitForShutdown();
        }
    }
}
