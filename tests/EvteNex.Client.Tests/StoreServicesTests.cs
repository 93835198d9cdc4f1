/*
 * Tests the metrics, remote server and session tree features. One session, opened as principal
 * control, changes the server's stores, and a second session opened without a principal reads them
 * back. This shows that the server holds each change, not the writing client. Each test builds a
 * new server and pair of sessions and tears them down in Dispose. The cases cover put, list,
 * replace and remove, refusal of bad filters and mappings, fetching metrics narrowed by name,
 * pattern and server, and a duplicate remote server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.DiffusionCore.Exceptions;
using EvteNex.StandIn.Server;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// Metrics, RemoteServers and SessionTrees on the stand-in server: one session puts to the
    /// server's stores, another reads them back.
    /// </summary>
    public class StoreServicesTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();
        private readonly ISession session;
        private readonly ISession other;

        public StoreServicesTests()
        {
            server.Start();
            session = Diffusion.Sessions.Principal("control").Open($"ws://127.0.0.1:{server.Port}");
            other = Diffusion.Sessions.Open($"ws://127.0.0.1:{server.Port}");
        }

        public void Dispose()
        {
            // The sessions close before the server is disposed.
            session.Close();
            other.Close();
            server.Dispose();
        }

        [Fact]
        public async Task SessionMetricCollectorsArePutListedAndRemoved()
        {
            var collector = Diffusion.NewSessionMetricCollectorBuilder()
                .GroupByProperty("$Principal")
                .Create("by principal", "$Principal is 'control'");
            // It has the same name as the first collector, so putting it replaces that collector.
            var replacing = Diffusion.NewSessionMetricCollectorBuilder().Create("by principal", "$Principal is 'other'");

            await session.Metrics.PutSessionMetricCollectorAsync(collector);
            var listed = await other.Metrics.ListSessionMetricCollectorsAsync();
            await session.Metrics.PutSessionMetricCollectorAsync(replacing);
            var replaced = await other.Metrics.ListSessionMetricCollectorsAsync();
            await session.Metrics.RemoveSessionMetricCollectorAsync("by principal");

            Assert.Equal(new[] { collector }, listed);
            // After the replacement, the listing holds only the new collector, not both.
            Assert.Equal(new[] { replacing }, replaced);
            Assert.Empty(await other.Metrics.ListSessionMetricCollectorsAsync());
        }

        [Fact]
        public async Task ASessionMetricCollectorWithAnEmptyFilterIsRefused()
        {
            var collector = Diffusion.NewSessionMetricCollectorBuilder().Create("nobody", " ");

            // A blank filter is refused with a single report, and nothing is stored.
            var refused = await Assert.ThrowsAsync<InvalidFilterException>(
                () => session.Metrics.PutSessionMetricCollectorAsync(collector));

            Assert.Single(refused.Reports);
            Assert.Empty(await session.Metrics.ListSessionMetricCollectorsAsync());
        }

        [Fact]
        public async Task TopicMetricCollectorsArePutListedAndRemoved()
        {
            // The cast is needed to reach GroupByPathPrefixParts from the type that MaximumGroups
            // returns.
            var collector = ((ITopicMetricCollectorBuilder)Diffusion.NewTopicMetricCollectorBuilder().MaximumGroups(5))
                .GroupByPathPrefixParts(1)
                .Create("prices", "?prices//");

            await session.Metrics.PutTopicMetricCollectorAsync(collector);
            var listed = await other.Metrics.ListTopicMetricCollectorsAsync();
            await session.Metrics.RemoveTopicMetricCollectorAsync("prices");

            Assert.Equal(new[] { collector }, listed);
            Assert.Empty(await other.Metrics.ListTopicMetricCollectorsAsync());
        }

        [Fact]
        public async Task MetricAlertsAreSetListedWithTheirPrincipalAndRemoved()
        {
            await session.Metrics.SetMetricAlertAsync("busy", "select server_sessions > 100");
            var listed = await other.Metrics.ListMetricAlertsAsync();
            await session.Metrics.RemoveMetricAlertAsync("busy");

            var alert = Assert.Single(listed);
            // The alert keeps the principal that set it, control, along with its name and
            // specification.
            Assert.Equal(("busy", "select server_sessions > 100", "control"), (alert.Name, alert.Specification, alert.Principal));
            Assert.Empty(await other.Metrics.ListMetricAlertsAsync());
        }

        [Fact]
        public async Task MetricsAreFetchedFromWhatTheServerKnowsAndNarrowedByTheRequest()
        {
            // This single topic collector is why server_topic_metric_collectors reads 1 below.
            await session.Metrics.PutTopicMetricCollectorAsync(Diffusion.NewTopicMetricCollectorBuilder().Create("all", "?.*//"));

            var all = await session.Metrics.MetricsRequest().FetchAsync();
            var named = await session.Metrics.MetricsRequest().Filter(new HashSet<string> { "server_sessions" }).FetchAsync();
            // This string filter is a pattern: server_.*_collectors matches both collector counts
            // but not server_sessions.
            var pattern = await session.Metrics.MetricsRequest().Filter("server_.*_collectors").CurrentServer.FetchAsync();
            // A server name that is not known gives an empty result, not an error.
            var elsewhere = await session.Metrics.MetricsRequest().Server("elsewhere").FetchAsync();

            var server = Assert.Single(all.ServerNames);
            var values = all.GetMetrics(server).ToDictionary(metric => metric.Name, metric => metric.Samples.Single().Value);
            // Two sessions are open, this one and other, so server_sessions is 2.
            Assert.Equal(2, values["server_sessions"]);
            Assert.Equal(1, values["server_topic_metric_collectors"]);
            Assert.Equal(new[] { "server_sessions" }, named.GetMetrics(server).Select(metric => metric.Name));
            Assert.Equal(new[] { "server_session_metric_collectors", "server_topic_metric_collectors" },
                pattern.GetMetrics(server).Select(metric => metric.Name));
            Assert.Empty(elsewhere.ServerNames);
        }

        [Fact]
        public async Task EachBuildersRemoteServerIsCreatedListedCheckedAndRemoved()
        {
            // Each builder is obtained by remote server type and cast to its own interface to
            // reach the matching Build overload.
            var primary = ((IPrimaryInitiatorBuilder)Diffusion<IPrimaryInitiatorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.PRIMARY_INITIATOR))
                .Build("primary", new List<string> { "ws://primary:8080" }, "connector");
            var initiator = ((ISecondaryInitiatorBuilder)Diffusion<ISecondaryInitiatorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.SECONDARY_INITIATOR))
                .Principal("control")
                .Credentials(Diffusion.Credentials.Password("secret"))
                .ConnectionOption(RemoteServerConnectionOption.CONNECTION_TIMEOUT, "2000")
                .Build("initiator", "ws://secondary:8080");
            var acceptor = ((ISecondaryAcceptorBuilder)Diffusion<ISecondaryAcceptorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.SECONDARY_ACCEPTOR))
                .MissingTopicNotificationFilter("?remote//")
                .Build("acceptor", "primary.host");

            var created = new List<IRemoteServer>();
            foreach (var definition in new IRemoteServer[] { primary, initiator, acceptor })
            {
                // The servers are created one at a time, so the list of returned servers keeps the
                // order of the definitions.
                created.Add(await session.RemoteServers.CreateRemoteServerAsync(definition));
            }
            var listed = await other.RemoteServers.ListRemoteServersAsync();
            var state = await other.RemoteServers.CheckRemoteServerAsync("initiator");
            await session.RemoteServers.RemoveRemoteServerAsync("initiator");
            // GetRemoteServerStateAsync is not on IRemoteServers; the feature class has it.
            var removed = await ((RemoteServers)other.RemoteServers).GetRemoteServerStateAsync("initiator");

            Assert.Equal(new[] { "primary", "initiator", "acceptor" }, created.Select(server => server.Name));
            // The listing equals the created servers in creation order, and each type's own fields
            // survive: URLs, the connection timeout option and the primary host name.
            Assert.Equal(created, listed);
            Assert.Equal(new[] { "ws://primary:8080" }, ((IPrimaryInitiator)listed[0]).Urls);
            Assert.Equal("2000", listed[1].ConnectionOptions[RemoteServerConnectionOption.CONNECTION_TIMEOUT]);
            Assert.Equal("primary.host", ((ISecondaryAcceptor)listed[2]).PrimaryHostName);
            // The new initiator reports INACTIVE. After removal, its state reads MISSING rather
            // than failing.
            Assert.Equal(RemoteServerConnectionState.INACTIVE, state.ConnectionState);
            Assert.Equal(RemoteServerConnectionState.MISSING, removed.ConnectionState);
            Assert.Equal(new[] { "primary", "acceptor" },
                (await other.RemoteServers.ListRemoteServersAsync()).Select(server => server.Name));
        }

        [Fact]
        public async Task ARemoteServerThatExistsIsNotCreatedAgain()
        {
            var builder = (IPrimaryInitiatorBuilder)Diffusion<IPrimaryInitiatorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.PRIMARY_INITIATOR);
            await session.RemoteServers.CreateRemoteServerAsync(builder.Build("primary", new List<string> { "ws://a:8080" }, "c"));

            await Assert.ThrowsAsync<RemoteServerExistsException>(() =>
                other.RemoteServers.CreateRemoteServerAsync(builder.Build("primary", new List<string> { "ws://b:8080" }, "c")));

            // The second create, made from another session, is refused, and the first definition's
            // URL is kept.
            Assert.Equal(new[] { "ws://a:8080" }, ((IPrimaryInitiator)(await session.RemoteServers.ListRemoteServersAsync()).Single()).Urls);
        }

        [Fact]
        public async Task ABranchMappingTableIsPutGotBackAndItsBranchListed()
        {
            var table = Diffusion.NewBranchMappingTableBuilder()
                .AddBranchMapping("$Principal is 'control'", "backend/control")
                .AddBranchMapping("$Principal is ''", "backend/anonymous")
                .Create("prices");

            await session.SessionTrees.PutBranchMappingTableAsync(table);
            var got = await other.SessionTrees.GetBranchMappingTableAsync("prices");
            var branches = await other.SessionTrees.GetSessionTreeBranchesWithMappingsAsync();
            // Putting an empty table under the same name clears its mappings, which removes the
            // branch from the list of branches with mappings.
            await session.SessionTrees.PutBranchMappingTableAsync(Diffusion.NewBranchMappingTableBuilder().Create("prices"));

            Assert.Equal(table, got);
            Assert.Equal(new[] { "prices" }, branches);
            Assert.Empty(await other.SessionTrees.GetSessionTreeBranchesWithMappingsAsync());
            Assert.Empty((await other.SessionTrees.GetBranchMappingTableAsync("prices")).BranchMappings);
        }

        [Fact]
        public async Task AnInvalidBranchMappingIsRefused()
        {
            var table = Diffusion.NewBranchMappingTableBuilder()
                .AddBranchMapping("$Principal is 'control'", "backend/control")
                .AddBranchMapping("", "backend/nobody")
                .Create("prices");

            await Assert.ThrowsAsync<InvalidBranchMappingException>(() => session.SessionTrees.PutBranchMappingTableAsync(table));

            // One mapping with an empty filter causes the whole table to be refused, and its valid
            // mapping is not stored either.
            Assert.Empty(await session.SessionTrees.GetSessionTreeBranchesWithMappingsAsync());
        }
    }
}
