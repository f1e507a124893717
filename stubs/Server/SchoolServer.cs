// Stand-in replacement of the school's web service: the host (loopback only) and the command-line start.
using System.Net;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace DraneLia.Server
{
    /// <summary>A running replacement web service on 127.0.0.1.</summary>
    public sealed class SchoolServer : IDisposable
    {
        WebApplication app;

        public int Port { get; private set; }
        /// <summary>http://127.0.0.1:port/ (scheme, host and port, ending with a slash).</summary>
        public string BaseUrl => $"http://127.0.0.1:{Port}/";
        public School School { get; private set; }

        /// <summary>Default data file: ~/.draneliaserver/school.json.</summary>
        public static string DefaultDataFile =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".draneliaserver", "school.json");

        /// <summary>Starts on the given port (0 = a free one) with the data file (created from the sample if missing).</summary>
        public static SchoolServer Start(int port = 0, string dataFile = null) => StartAsync(port, dataFile).GetAwaiter().GetResult();

        public static async Task<SchoolServer> StartAsync(int port = 0, string dataFile = null)
        {
            var school = new School(dataFile ?? DefaultDataFile);
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.MapPost("/{**path}", ctx => school.HandleAsync(ctx));
            app.MapGet("/{**path}", ctx => school.ImageAsync(ctx));
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new SchoolServer { app = app, School = school, Port = new Uri(address).Port };
        }

        public void Stop() => Dispose();

        public void Dispose()
        {
            var a = Interlocked.Exchange(ref app, null);
            if (a == null) return;
            a.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)a).Dispose();
        }

        /// <summary>dotnet run --project stubs/Server -- [--port N] [--data FILE]</summary>
        public static async Task<int> Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else { Console.Error.WriteLine("Aufruf: --port N --data DATEI"); return 2; }
            }
            using var server = await StartAsync(port, data);
            Console.WriteLine($"Webdienst läuft auf {server.BaseUrl} (Daten: {server.School.DataFile}); Strg+C beendet.");
            await server.app.WaitForShutdownAsync();
            return 0;
        }
    }
}
