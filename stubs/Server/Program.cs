// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file is its command line: `dotnet run --project stubs/Server -- PORT [PRINCIPAL:PASSWORD ...]`.
using System;
using System.Collections.Generic;
using System.Threading;

namespace EvteNex.StandIn.Server
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: EvteNex.StandIn.Server PORT [PRINCIPAL:PASSWORD ...]");
                return 2;
            }
            var passwords = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i++)
            {
                var colon = args[i].IndexOf(':');
                if (colon > 0)
                {
                    passwords[args[i].Substring(0, colon)] = args[i].Substring(colon + 1);
                }
            }
            using (var server = new StandInServer(port, port + 1, passwords))
            {
                server.Start();
                Console.WriteLine($"stand-in server: ws://127.0.0.1:{server.Port} wss://127.0.0.1:{server.SecurePort}");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
