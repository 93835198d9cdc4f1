/*
 * Checks the builders and factories reached through Diffusion that need no server: session event
 * parameters, topic specifications, branch mapping tables, topic selectors, credentials, session
 * ids, role strings, update constraints, metric collectors and remote server definitions. The
 * asserts show which values are kept, copied, trimmed or clamped, and when validation happens: in
 * the setter or only at Build or Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Session;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.DiffusionCore.Client.Types;
using Xunit;

namespace EvteNex.Client.Tests
{
    /// <summary>
    /// The local jobs of Diffusion, through Diffusion.
    /// </summary>
    public class LocalJobsTests
    {
        [Fact]
        public void SessionEventParametersBuilderBuildsWhatItWasGiven()
        {
            var after = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);

            var parameters = Diffusion.NewSessionEventParametersBuilder()
                .Filter("$Principal is 'a'")
                .Properties("$Country", "$Country", "$Language")
                .After(after)
                .Build();

            Assert.Equal("$Principal is 'a'", parameters.Filter);
            // The duplicate "$Country" appears only once, since Properties is compared as a set.
            Assert.Equal(new HashSet<string> { "$Country", "$Language" }, parameters.Properties);
            Assert.Equal(after, parameters.After);
        }

        [Fact]
        public void SpecificationKeepsItsPropertiesAndRefusesAnUnknownKey()
        {
            var plain = Diffusion.NewSpecification(TopicType.JSON);

            // WithProperty returns a new specification; the original stays empty, as asserted
            // below.
            var spec = plain.WithProperty(TopicSpecificationProperty.PublishValuesOnly, "true");

            Assert.Equal(TopicType.JSON, spec.Type);
            // The enum value is stored under its upper-case key name.
            Assert.Equal("true", spec.Properties["PUBLISH_VALUES_ONLY"]);
            Assert.Empty(plain.Properties);
            Assert.Throws<ArgumentException>(() => spec.WithProperty("NO_SUCH_PROPERTY", "x"));
        }

        [Fact]
        public void BranchMappingTableBuilderBuildsTheMappingsInOrder()
        {
            var builder = Diffusion.NewBranchMappingTableBuilder()
                .AddBranchMapping("$Principal is 'a'", "data/a")
                .AddBranchMapping("all", "data/other");

            var table = builder.Create("data");
            // Reset clears the builder for later tables but leaves the table already created
            // unchanged.
            builder.Reset();

            Assert.Equal("data", table.SessionTreeBranch);
            Assert.Equal(new[] { "data/a", "data/other" }, table.BranchMappings.Select(m => m.TopicTreeBranch));
            Assert.Equal("$Principal is 'a'", table.BranchMappings.First().SessionFilter);
            Assert.Empty(builder.Create("data").BranchMappings);
        }

        [Fact]
        public void SelectorOfEachFormSelectsItsPathsAndAnInvalidOneIsRefused()
        {
            var selectors = Diffusion.TopicSelectors;

            // ">" selects one exact path, not its descendants.
            var path = selectors.Parse(">a/b");
            Assert.True(path.Selects("a/b"));
            Assert.False(path.Selects("a/b/c"));

            // "?" applies a regular expression to each path part, and the part count must match:
            // "a/bc/d" has one part too many, and "x/bc" fails on the first part.
            var splitPath = selectors.Parse("?a/b.*");
            Assert.Same(TopicSelectorType.SPLIT_PATH_PATTERN, splitPath.Type);
            Assert.True(splitPath.Selects("a/bc"));
            Assert.False(splitPath.Selects("a/bc/d"));
            Assert.False(splitPath.Selects("x/bc"));

            // "*" matches the expression against the whole path, so ".*" can span several parts.
            var fullPath = selectors.Parse("*a/.*/c");
            Assert.Same(TopicSelectorType.FULL_PATH_PATTERN, fullPath.Type);
            Assert.True(fullPath.Selects("a/x/y/c"));
            Assert.False(fullPath.Selects("a/x/d"));

            // "#" begins a set whose members are separated by "////": here ">a" and "*b/c.*".
            var set = selectors.Parse("#>a////*b/c.*");
            Assert.Same(TopicSelectorType.SELECTOR_SET, set.Type);
            Assert.True(set.Selects("a"));
            Assert.True(set.Selects("b/cd"));
            Assert.False(set.Selects("c"));
            // "a/x/c" is selected only by the full-path pattern, which is enough for AnyOf.
            Assert.True(selectors.AnyOf(path, fullPath).Selects("a/x/c"));
            Assert.Throws<TopicSelectorFormatException>(() => selectors.Parse("*a/["));
            // "[" is an unterminated regex class and "$" is no known prefix, so both are refused.
            Assert.Throws<TopicSelectorFormatException>(() => selectors.Parse("$a"));
        }

        [Fact]
        public void CredentialsOfEachKind()
        {
            var factory = Diffusion.Credentials;
            var bytes = new byte[] { 1, 2 };

            var none = factory.NoCredentials();
            var password = factory.Password("pässword");
            var custom = factory.Custom(bytes);
            // Changing the array after Custom does not affect the credentials, as the assert on
            // custom's bytes shows.
            bytes[0] = 9;

            Assert.Same(CredentialsType.NONE, none.Type);
            Assert.Empty(none.ToBytes());
            Assert.Same(CredentialsType.PLAIN_PASSWORD, password.Type);
            Assert.Equal(Encoding.UTF8.GetBytes("pässword"), password.ToBytes());
            Assert.Same(CredentialsType.CUSTOM, custom.Type);
            Assert.Equal(new byte[] { 1, 2 }, custom.ToBytes());
            // Custom credentials are equal when their bytes are equal.
            Assert.Equal(custom, factory.Custom(new byte[] { 1, 2 }));
            Assert.NotEqual(custom, factory.Custom(new byte[] { 1, 3 }));
        }

        [Fact]
        public void SessionIdRoundTripsAndAnEmptyIdIsRefused()
        {
            // The text is two 16-digit hex numbers. All f's read as the signed 64-bit value -1.
            var id = (IInternalSessionId)Diffusion.SessionIdFromString("0000000000000001-ffffffffffffffff");

            Assert.Equal("0000000000000001-ffffffffffffffff", id.ToString());
            Assert.Equal(1, id.ServerInstance);
            Assert.Equal(-1, id.Value);
            Assert.Equal(id, Diffusion.SessionIdFromString(id.ToString()));
            // Assert.Throws needs the exact type, so an empty id must give ArgumentNullException,
            // not plain ArgumentException.
            Assert.Throws<ArgumentNullException>(() => Diffusion.SessionIdFromString(""));
        }

        [Fact]
        public void RolesWithAQuoteAndABackslashSurviveTheRoleString()
        {
            var text = Diffusion.RolesToString(new[] { "plain", "say \"hi\"", "back\\slash" });

            // Each role is quoted, with inner quotes and backslashes escaped; here the roles come
            // out in ordinal order.
            Assert.Equal("\"back\\\\slash\",\"plain\",\"say \\\"hi\\\"\"", text);
            Assert.Equal(
                new[] { "back\\slash", "plain", "say \"hi\"" },
                Diffusion.StringToRoles(text).OrderBy(x => x, StringComparer.Ordinal));
            // An unterminated quote is refused.
            Assert.Throws<ArgumentException>(() => Diffusion.StringToRoles("\"a"));
        }

        [Fact]
        public void ConstraintsCombineUnlessBlocked()
        {
            var constraints = Diffusion.UpdateConstraints;

            var both = constraints.Value("a").And(constraints.Value(UpdateConstraintOperator.GT, 5));
            var conjunction = Assert.IsType<ConjunctionConstraint>(both);
            // A string value constraint is kept with a BINARY value type, and an integer
            // comparison with an INT64 one.
            Assert.Equal(ConstraintValueType.BINARY, ((TopicValueConstraint)conjunction.Left).ConstraintValueType);
            Assert.Equal(ConstraintValueType.INT64, ((TopicValueConstraint)conjunction.Right).ConstraintValueType);
            Assert.IsType<DisjunctionConstraint>(constraints.NoTopic.Or(constraints.NoValue));

            // NoValue cannot be combined with a value constraint, and neither can a partial JSON
            // constraint.
            Assert.Throws<ArgumentException>(() => constraints.NoValue.And(constraints.Value("a")));
            Assert.Throws<ArgumentException>(() => ((IUpdateConstraint)constraints.JSONValue.With("/a", "x")).And(constraints.Value("a")));
        }

        [Fact]
        public void SessionMetricCollectorBuilderBuildsWhatItWasGiven()
        {
            var builder = Diffusion.NewSessionMetricCollectorBuilder();
            builder.GroupByProperty("$Country").RemoveMetricsWithNoMatches(true).ExportsToPrometheus(true);

            var collector = builder.Create("countries", "all");

            Assert.Equal("countries", collector.Name);
            Assert.Equal("all", collector.SessionFilter);
            Assert.Equal(new[] { "$Country" }, collector.GroupByProperties);
            Assert.True(collector.RemovesMetricsWithNoMatches);
            Assert.True(collector.ExportsToPrometheus);
            // When not set, the maximum number of groups is int.MaxValue.
            Assert.Equal(int.MaxValue, collector.MaximumGroups);
            Assert.Throws<ArgumentNullException>(() => builder.Create("countries", null));
            builder.MaximumGroups(0);
            // MaximumGroups(0) is accepted by the setter and refused only when Create validates
            // it.
            Assert.Throws<ArgumentException>(() => builder.Create("countries", "all"));
        }

        [Fact]
        public void SessionMetricCollectorBuilderKeepsCreatedCollectorsApart()
        {
            var builder = Diffusion.NewSessionMetricCollectorBuilder();
            var properties = new List<string> { "$Principal", "Department" };

            var first = builder.GroupByProperties(properties).Create("first", "all");
            builder.GroupByProperty("Country");
            var second = builder.Create("second", "all");

            Assert.Equal(new[] { "$Principal", "Department" }, first.GroupByProperties);
            // The builder keeps adding to its groups, so the second collector has all three
            // properties while the first keeps its own copy of two.
            Assert.Equal(new[] { "$Principal", "Department", "Country" }, second.GroupByProperties);
            // The caller's list is left unchanged.
            Assert.Equal(new[] { "$Principal", "Department" }, properties);
        }

        [Fact]
        public void TopicMetricCollectorBuilderBuildsWhatItWasGiven()
        {
            var builder = Diffusion.NewTopicMetricCollectorBuilder();
            builder.GroupByTopicType(true).GroupByPathPrefixParts(2).MaximumGroups(10);

            var collector = builder.Create("sizes", "?a//");

            Assert.Equal("?a//", collector.TopicSelector);
            Assert.True(collector.GroupsByTopicType);
            Assert.False(collector.GroupsByTopicView);
            Assert.Equal(2, collector.GroupByPathPrefixParts);
            Assert.Equal(10, collector.MaximumGroups);
            Assert.Throws<ArgumentNullException>(() => builder.Create("sizes", null));
            // The topic selector is parsed at Create, so a bad pattern fails there.
            Assert.Throws<TopicSelectorFormatException>(() => builder.Create("sizes", "*a/["));
            builder.GroupByPathPrefixParts(-1);
            // A negative number of prefix parts is refused only at Create.
            Assert.Throws<ArgumentException>(() => builder.Create("sizes", "?a//"));
        }

        [Fact]
        public void PrimaryInitiatorBuilderBuildsWhatItWasGiven()
        {
            var builder = ((IPrimaryInitiatorBuilder)Diffusion<IPrimaryInitiatorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.PRIMARY_INITIATOR)).RetryDelay(2000);

            var server = builder.Build(" primary ", new List<string> { "ws://host:8080" }, "connector");

            Assert.Equal(RemoteServerType.PRIMARY_INITIATOR, server.RemoteServerType);
            // The name is trimmed.
            Assert.Equal("primary", server.Name);
            Assert.Equal(new[] { "ws://host:8080" }, server.Urls);
            Assert.Equal("connector", server.Connector);
            Assert.Equal(2000, server.RetryDelay);
            Assert.Throws<ArgumentNullException>(() => builder.Build("primary", null, "connector"));
            // Only ws and wss URLs are accepted.
            Assert.Throws<ArgumentException>(() => builder.Build("primary", new List<string> { "http://host" }, "connector"));
            Assert.Equal(new[] { "wss://host:8443" }, builder.Build("primary", new List<string> { "wss://host:8443" }, "connector").Urls);
            // The builder of another type is not the one asked for.
            Assert.Throws<InvalidCastException>(
                () => Diffusion<ISecondaryAcceptorBuilder>.NewRemoteServerBuilder(RemoteServerType.PRIMARY_INITIATOR));
        }

        [Fact]
        public void SecondaryInitiatorBuilderBuildsWhatItWasGiven()
        {
            var credentials = Diffusion.Credentials.Password("secret");
            var builder = (ISecondaryInitiatorBuilder)Diffusion<ISecondaryInitiatorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.SECONDARY_INITIATOR);

            var server = builder
                .Principal("control")
                .Credentials(credentials)
                .ConnectionOption(RemoteServerConnectionOption.CONNECTION_TIMEOUT, "9999999999")
                .MissingTopicNotificationFilter("?a//")
                .Build("secondary", "ws://host:8080");

            Assert.Equal(RemoteServerType.SECONDARY_INITIATOR, server.RemoteServerType);
            Assert.Equal("ws://host:8080", server.ServerUrl);
            Assert.Equal("control", server.Principal);
            // A timeout of 9999999999 is stored as "3600000".
            Assert.Equal("3600000", server.ConnectionOptions[RemoteServerConnectionOption.CONNECTION_TIMEOUT]);
            Assert.Equal("?a//", server.MissingTopicNotificationFilter);
            // GetCredentials is reached through the IRemoteServerDefinition interface.
            Assert.Equal(credentials, ((IRemoteServerDefinition)server).GetCredentials());
            Assert.Throws<ArgumentNullException>(() => builder.Build(null, "ws://host:8080"));
        }

        [Fact]
        public void SecondaryAcceptorBuilderRefusesInitiatorOptions()
        {
            var builder = (ISecondaryAcceptorBuilder)Diffusion<ISecondaryAcceptorBuilder>
                .NewRemoteServerBuilder(RemoteServerType.SECONDARY_ACCEPTOR);

            var server = builder.Build("acceptor", " primary.host ");

            Assert.Equal(RemoteServerType.SECONDARY_ACCEPTOR, server.RemoteServerType);
            // The host name is trimmed.
            Assert.Equal("primary.host", server.PrimaryHostName);
            // An acceptor refuses the initiator option RETRY_DELAY.
            Assert.Throws<ArgumentException>(() => builder.ConnectionOption(RemoteServerConnectionOption.RETRY_DELAY, "10"));
            Assert.Throws<ArgumentNullException>(() => builder.Build("acceptor", null));
        }

        [Fact]
        public void DeprecatedRemoteServerBuilderBuildsASecondaryInitiator()
        {
            // The builder without a type gives a secondary initiator.
            var builder = Diffusion.NewRemoteServerBuilder();

            var server = builder.Principal("control").Create(" old ", "ws://host:8080");

            Assert.Equal(RemoteServerType.SECONDARY_INITIATOR, server.RemoteServerType);
            Assert.Equal("old", server.Name);
            Assert.Equal("control", server.Principal);
            Assert.Throws<ArgumentNullException>(() => builder.Create(null, "ws://host:8080"));
            // This builder checks the filter when it is set, not at Create.
            Assert.Throws<TopicSelectorFormatException>(() => builder.MissingTopicNotificationFilter("*a/["));
        }
    }
}
