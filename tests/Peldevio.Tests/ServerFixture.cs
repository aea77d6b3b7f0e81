using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Peldevio.AOI.SPC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Peldevio.Tests
{
    /// <summary>The SPC server stand-in in process on a free loopback port, with SPCContext.SPCServer set to it.</summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Stays null after Dispose until the next Restart.
        /// </summary>
        public WebApplication App { get; private set; }
        public string Host { get; private set; }

        public ServerFixture() { Restart(); }

        /// <summary>Starts a fresh server (fresh store) with the given options and points SPCContext at it.</summary>
        public void Restart(string version = null, string requiredClientVersion = null, int pageSize = 50)
        {
            // Stops any running server first, so each Restart leaves only one live instance.
            Dispose();
            App = SpcServer.SpcServerHost.Start(version: version, requiredClientVersion: requiredClientVersion, pageSize: pageSize);
            Host = new Uri(App.Urls.First()).Authority;
            // SPCServer is static, so every SPCContext created afterwards targets this instance.
            SPCContext.SPCServer = Host;
        }

        public void Dispose()
        {
            if (App != null)
                App.StopAsync().GetAwaiter().GetResult();
            // Cleared so a second Dispose, or the one inside Restart, does nothing.
            App = null;
        }
    }

    [CollectionDefinition("server")]
    public sealed class ServerCollection : ICollectionFixture<ServerFixture> { }
}
