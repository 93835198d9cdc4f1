// The example: opens a session to the URL given and runs the library's main jobs against it,
// printing what comes back. `dotnet run --project example -- ws://127.0.0.1:8080`
using System;
using EvteNex.ClientInterface.Client.Factories;

namespace EvteNex.Example
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "ws://127.0.0.1:8080";
            var session = Diffusion.Sessions
                .Principal("example")
                .Password("example")
                .SessionStateChangedHandler((sender, e) => Console.WriteLine($"state: {e.OldState} -> {e.NewState}"))
                .Open(url);
            Console.WriteLine($"session {session.SessionId} opened as {session.Principal}");

            var properties = session.GetSessionPropertiesAsync().Result;
            Console.WriteLine($"own properties: $SessionId={properties["$SessionId"]}, $Principal={properties["$Principal"]}");

            session.Close();
            Console.WriteLine($"session closed: {session.State}");
            return 0;
        }
    }
}
