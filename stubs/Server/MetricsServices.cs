// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its metrics: the session and topic metric collectors and the metric
// alerts it is told, kept by name, and the metrics it is asked for. It takes no measurements, so it
// answers a metrics request plainly from what it knows: how many sessions are open and how many
// collectors and alerts it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Metrics;
using EvteNex.ClientInterface.Client.Security.AuthenticatedPrincipal;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Services.Definition;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        /// <summary>The name of the stand-in among the servers of a metrics result.</summary>
        internal const string SERVER_NAME = "stand-in";

        private readonly object metricsGate = new object();
        private readonly List<ISessionMetricCollector> sessionMetricCollectors = new List<ISessionMetricCollector>();
        private readonly List<ITopicMetricCollector> topicMetricCollectors = new List<ITopicMetricCollector>();
        private readonly List<IInternalMetricAlert> metricAlerts = new List<IInternalMetricAlert>();

        private void RegisterMetricsServices()
        {
            Handle(StandardServices.PUT_SESSION_METRIC_COLLECTOR, (session, request) =>
            {
                var collector = (ISessionMetricCollector)request;
                if (string.IsNullOrWhiteSpace(collector.SessionFilter))
                {
                    return new SessionMetricCollectorResult(new IErrorReport[] { new ErrorReport("Empty session filter") });
                }
                lock (metricsGate)
                {
                    PutNamed(sessionMetricCollectors, collector, collector.Name, each => each.Name);
                }
                return new SessionMetricCollectorResult(new IErrorReport[0]);
            });
            Handle(StandardServices.LIST_SESSION_METRIC_COLLECTORS, (session, request) =>
            {
                lock (metricsGate)
                {
                    return new SessionMetricCollectorList(sessionMetricCollectors.ToList());
                }
            });
            Handle(StandardServices.REMOVE_SESSION_METRIC_COLLECTOR, (session, request) =>
            {
                lock (metricsGate)
                {
                    sessionMetricCollectors.RemoveAll(each => each.Name == (string)request);
                }
                return null;
            });

            Handle(StandardServices.PUT_TOPIC_METRIC_COLLECTOR, (session, request) =>
            {
                var collector = (ITopicMetricCollector)request;
                lock (metricsGate)
                {
                    PutNamed(topicMetricCollectors, collector, collector.Name, each => each.Name);
                }
                return null;
            });
            Handle(StandardServices.LIST_TOPIC_METRIC_COLLECTORS, (session, request) =>
            {
                lock (metricsGate)
                {
                    return new TopicMetricCollectorList(topicMetricCollectors.ToList());
                }
            });
            Handle(StandardServices.REMOVE_TOPIC_METRIC_COLLECTOR, (session, request) =>
            {
                lock (metricsGate)
                {
                    topicMetricCollectors.RemoveAll(each => each.Name == (string)request);
                }
                return null;
            });

            Handle(StandardServices.SET_METRIC_ALERT, (session, request) =>
            {
                var alert = (SetMetricAlertRequest)request;
                if (string.IsNullOrWhiteSpace(alert.Specification))
                {
                    return new SetMetricAlertResult(new List<IErrorReport> { new ErrorReport("Empty metric alert specification") });
                }
                // The alert keeps the principal and roles of the session that set it.
                var principal = new AuthenticatedPrincipal(session.Principal, RolesOf(session).ToList());
                lock (metricsGate)
                {
                    PutNamed(metricAlerts, new MetricAlert(alert.Name, alert.Specification, principal), alert.Name, each => each.Name);
                }
                return new SetMetricAlertResult(new List<IErrorReport>());
            });
            Handle(StandardServices.LIST_METRIC_ALERTS, (session, request) =>
            {
                lock (metricsGate)
                {
                    // A copy: the response is written after the gate is left.
                    return new ListMetricAlertsResult(metricAlerts.ToList());
                }
            });
            Handle(StandardServices.REMOVE_METRIC_ALERT, (session, request) =>
            {
                lock (metricsGate)
                {
                    metricAlerts.RemoveAll(each => each.Name == (string)request);
                }
                return null;
            });

            Handle(StandardServices.GET_METRICS, (session, request) => Metrics((SerializableMetricsRequest)request));
        }

        /// <summary>
        /// Adds an item to a list kept by name, or puts it in the place of the item with its name.
        /// </summary>
        private static void PutNamed<T>(List<T> items, T item, string name, Func<T, string> nameOf)
        {
            var index = items.FindIndex(each => nameOf(each) == name);
            if (index < 0)
            {
                items.Add(item);
            }
            else
            {
                items[index] = item;
            }
        }

        /// <summary>
        /// The metrics of the stand-in that a request asks for: those of its own server, unless
        /// another server is named, narrowed by the request's names or pattern.
        /// </summary>
        private MetricsResult Metrics(SerializableMetricsRequest request)
        {
            var result = new Dictionary<string, MetricSampleCollectionList>();
            if (request.RequestType == SerializableMetricsRequest.MetricRequestType.NAMED_SERVER &&
                request.Server != SERVER_NAME)
            {
                return new MetricsResult(result);
            }
            Regex pattern;
            try
            {
                pattern = request.PatternFilter == null ? null : new Regex("^(?:" + request.PatternFilter + ")$");
            }
            catch (ArgumentException e)
            {
                throw new ServiceFailure(ErrorReason.INVALID_DATA, "Invalid metrics pattern: " + e.Message);
            }
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            List<IMetricSampleCollection> metrics;
            lock (metricsGate)
            {
                metrics = new List<IMetricSampleCollection>
                {
                    Gauge("server_sessions", Sessions.Count, timestamp),
                    Gauge("server_session_metric_collectors", sessionMetricCollectors.Count, timestamp),
                    Gauge("server_topic_metric_collectors", topicMetricCollectors.Count, timestamp),
                    Gauge("server_metric_alerts", metricAlerts.Count, timestamp),
                };
            }
            result[SERVER_NAME] = new MetricSampleCollectionList(metrics
                .Where(metric => request.Filters.Count == 0 || request.Filters.Contains(metric.Name))
                .Where(metric => pattern == null || pattern.IsMatch(metric.Name))
                .ToList());
            return new MetricsResult(result);
        }

        private static IMetricSampleCollection Gauge(string name, int value, long timestamp)
        {
            return new MetricSampleCollection(name, string.Empty, MetricType.GAUGE, new List<IMetricSample>
            {
                new MetricSample(name, new List<string>(), new List<string>(), timestamp, value),
            });
        }
    }
}
