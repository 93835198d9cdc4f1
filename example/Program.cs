// The example: opens a session to the URL given and runs the library's main jobs against it,
// printing what comes back. `dotnet run --project example -- ws://127.0.0.1:8080`
using System;
using System.Threading;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data.JSON;

namespace EvteNex.Example
{
    internal static class Program
    {
        /// <summary>
        /// Runs the steps in order, each blocking until its server reply arrives, and returns 0
        /// only if none of them throws.
        /// </summary>
        private static int Main(string[] args)
        {
            // With no command-line argument, a session opens to the local default address.
            var url = args.Length > 0 ? args[0] : "ws://127.0.0.1:8080";
            var session = Diffusion.Sessions
                .Principal("example")
                .Password("example")
                .SessionStateChangedHandler((sender, e) => Console.WriteLine($"state: {e.OldState} -> {e.NewState}"))
                .Open(url);
            Console.WriteLine($"session {session.SessionId} opened as {session.Principal}");

            // Result blocks until the server returns the session's own properties.
            var properties = session.GetSessionPropertiesAsync().Result;
            Console.WriteLine($"own properties: $SessionId={properties["$SessionId"]}, $Principal={properties["$Principal"]}");

            // The topic round trip: a JSON topic, a stream that prints what it receives, two values.
            var received = new CountdownEvent(2);
            // The topic is created and the stream attached before subscribing, so the stream is
            // already in place when the subscription delivers values.
            session.TopicControl.AddTopicAsync("example/json", TopicType.JSON).Wait();
            session.Topics.AddStream("example/json", new PrintingStream(received));
            session.Topics.SubscribeAsync("example/json").Wait();
            session.TopicUpdate.SetAsync("example/json", Diffusion.DataTypes.JSON.FromJSONString("{\"count\":1}")).Wait();
            session.TopicUpdate.SetAsync("example/json", Diffusion.DataTypes.JSON.FromJSONString("{\"count\":2}")).Wait();
            // The timed-out result is ignored, so the session is closed after 10 seconds even if
            // fewer than two values arrived.
            received.Wait(TimeSpan.FromSeconds(10));

            session.Close();
            Console.WriteLine($"session closed: {session.State}");
            return 0;
        }

        /// <summary>
        /// Prints subscription and value events and counts values down on the shared
        /// CountdownEvent.
        /// </summary>
        private sealed class PrintingStream : DefaultValueStream<IJSON>
        {
            private readonly CountdownEvent received;

            public PrintingStream(CountdownEvent received)
            {
                this.received = received;
            }

            public override void OnSubscription(string topicPath, ITopicSpecification specification) =>
                Console.WriteLine($"subscribed to {topicPath} ({specification.Type})");

            public override void OnValue(string topicPath, ITopicSpecification specification, IJSON oldValue, IJSON newValue)
            {
                Console.WriteLine($"value of {topicPath}: {newValue.ToJSONString()}");
                // Signal throws once the count is zero, so the IsSet check lets a third or later
                // value through without signalling.
                if (!received.IsSet) received.Signal();
            }
        }
    }
}
