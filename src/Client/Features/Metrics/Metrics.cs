/*
 * Client-side entry point for managing session and topic metric collectors, metric alerts and
 * server metric fetches. The constructor obtains one service reference per operation from the
 * session's service locator, and each operation sends a single request through its reference and
 * awaits the reply. Each async operation without a token forwards to its overload with
 * CancellationToken.None. Arguments are checked locally before anything is sent, and for session
 * collector puts and alert puts a non-empty error list in the reply is raised as an
 * InvalidFilterException. Metric fetching is delegated to MetricsRequest objects that carry the
 * fetch service.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.V4StackClient.Session;
using EvteNex.DiffusionCore.Exceptions;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// <para>An implementation of {@link Metrics}.</para>
	/// <para>This class must be visible to the Codecs module.</para>
	/// </summary>
	internal sealed class Metrics : Feature, IMetrics
	{
		/// <summary>
		/// One reference per server operation, all fixed at construction and reused for every call
		/// on this instance.
		/// </summary>
		private readonly Services.IServiceReference putSessionMetricCollectorService;
		private readonly Services.IServiceReference listSessionMetricCollectorService;
		private readonly Services.IServiceReference removeSessionMetricCollectorService;
		private readonly Services.IServiceReference putTopicMetricCollectorService;
		private readonly Services.IServiceReference listTopicMetricCollectorService;
		private readonly Services.IServiceReference removeTopicMetricCollectorService;
		private readonly Services.IServiceReference getServerMetrics;
		private readonly Services.IServiceReference setMetricAlertService;
		private readonly Services.IServiceReference listMetricAlertService;
		private readonly Services.IServiceReference removeMetricAlertService;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="internalSession">The internal session.</param>
		public Metrics(ISession session, IInternalSession internalSession) : base(session, internalSession)
		{
			var services = internalSession.ServiceLocator;

			putSessionMetricCollectorService = services.ObtainService(StandardServices.PUT_SESSION_METRIC_COLLECTOR);
			listSessionMetricCollectorService = services.ObtainService(StandardServices.LIST_SESSION_METRIC_COLLECTORS);
			removeSessionMetricCollectorService = services.ObtainService(StandardServices.REMOVE_SESSION_METRIC_COLLECTOR);
			putTopicMetricCollectorService = services.ObtainService(StandardServices.PUT_TOPIC_METRIC_COLLECTOR);
			listTopicMetricCollectorService = services.ObtainService(StandardServices.LIST_TOPIC_METRIC_COLLECTORS);
			removeTopicMetricCollectorService = services.ObtainService(StandardServices.REMOVE_TOPIC_METRIC_COLLECTOR);
			getServerMetrics = services.ObtainService(StandardServices.GET_METRICS);
			setMetricAlertService = services.ObtainService(StandardServices.SET_METRIC_ALERT);
			listMetricAlertService = services.ObtainService(StandardServices.LIST_METRIC_ALERTS);
			removeMetricAlertService = services.ObtainService(StandardServices.REMOVE_METRIC_ALERT);
		}

		public Task<List<ISessionMetricCollector>> ListSessionMetricCollectorsAsync()
		{
			return ListSessionMetricCollectorsAsync(CancellationToken.None);
		}

		public async Task<List<ISessionMetricCollector>> ListSessionMetricCollectorsAsync(CancellationToken cancellationToken)
		{
			// The list request carries no payload, so null is sent and the reply's collector list
			// is returned directly.
			var result = await this.listSessionMetricCollectorService.SendRequestAsync<SessionMetricCollectorList>(null, cancellationToken).ConfigureAwait(false);
			return result.Collectors;
		}

		public Task<object> PutSessionMetricCollectorAsync(ISessionMetricCollector collector)
		{
			return PutSessionMetricCollectorAsync(collector, CancellationToken.None);
		}

		public async Task<object> PutSessionMetricCollectorAsync(ISessionMetricCollector collector, CancellationToken cancellationToken)
		{
			if (collector == null)
			{
				throw new ArgumentNullException("collector", "collector is null");
			}
			var result = await this.putSessionMetricCollectorService.SendRequestAsync<SessionMetricCollectorResult>(collector, cancellationToken).ConfigureAwait(false);
			// The server reports a rejected collector through the reply's error list rather than
			// by failing the request, so errors are raised here as an exception.
			if (result.Errors.Count > 0)
			{
				throw new InvalidFilterException("Session filter expression is invalid", result.Errors);
			}
			// Success carries no value; callers only need the task to complete without throwing.
			return null;
		}

		public Task<object> RemoveSessionMetricCollectorAsync(string name)
		{
			return RemoveSessionMetricCollectorAsync(name, CancellationToken.None);
		}

		public async Task<object> RemoveSessionMetricCollectorAsync(string name, CancellationToken cancellationToken)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "name is null");
			}
			return await this.removeSessionMetricCollectorService.SendRequestAsync<object>(name, cancellationToken).ConfigureAwait(false);
		}

		public Task<List<ITopicMetricCollector>> ListTopicMetricCollectorsAsync()
		{
			return ListTopicMetricCollectorsAsync(CancellationToken.None);
		}

		public async Task<List<ITopicMetricCollector>> ListTopicMetricCollectorsAsync(CancellationToken cancellationToken)
		{
			var result = await this.listTopicMetricCollectorService.SendRequestAsync<TopicMetricCollectorList>(null, cancellationToken).ConfigureAwait(false);
			return result.Collectors;
		}

		public Task<object> PutTopicMetricCollectorAsync(ITopicMetricCollector collector)
		{
			return PutTopicMetricCollectorAsync(collector, CancellationToken.None);
		}

		public async Task<object> PutTopicMetricCollectorAsync(ITopicMetricCollector collector, CancellationToken cancellationToken)
		{
			if (collector == null)
			{
				throw new ArgumentNullException("collector", "collector is null");
			}
			// Unlike the session variant, the reply is returned as it arrives and no error list is
			// inspected here.
			return await this.putTopicMetricCollectorService.SendRequestAsync<object>(collector, cancellationToken).ConfigureAwait(false);
		}

		public Task<object> RemoveTopicMetricCollectorAsync(string name)
		{
			return RemoveTopicMetricCollectorAsync(name, CancellationToken.None);
		}

		public async Task<object> RemoveTopicMetricCollectorAsync(string name, CancellationToken cancellationToken)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "name is null");
			}
			return await this.removeTopicMetricCollectorService.SendRequestAsync<object>(name, cancellationToken).ConfigureAwait(false);
		}

		public IMetricsRequest MetricsRequest()
		{
			// Returns a fresh request set to all servers with no filters; callers refine it
			// through its builder methods before fetching.
			return EvteNex.ClientInterface.Client.Features.Metrics.MetricsRequest.Create(this.getServerMetrics);
		}

		public Task<object> SetMetricAlertAsync(string name, string specification)
		{
			return SetMetricAlertAsync(name, specification, CancellationToken.None);
		}

		public async Task<object> SetMetricAlertAsync(string name, string specification, CancellationToken cancellationToken)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "name is null");
			}
			// An empty name is rejected here as well as null, unlike the remove methods, which
			// check only for null.
			if (name.Length == 0)
			{
				throw new ArgumentException("Name cannot be an empty string", "name");
			}
			if (specification == null)
			{
				throw new ArgumentNullException("specification", "specification is null");
			}

			// Name and specification travel together as one request object, and the reply's error
			// list decides success.
			var result = await this.setMetricAlertService.SendRequestAsync<SetMetricAlertResult>(new SetMetricAlertRequest(name, specification), cancellationToken).ConfigureAwait(false);

			if (result.Errors.Count > 0)
			{
				throw new InvalidFilterException("Metric alert specification is invalid", result.Errors);
			}
			return null;
		}

		public Task<List<IMetricAlert>> ListMetricAlertsAsync()
		{
				return ListMetricAlertsAsync(CancellationToken.None);
		}

		public async Task<List<IMetricAlert>> ListMetricAlertsAsync(CancellationToken cancellationToken)
		{
			var result = await this.listMetricAlertService.SendRequestAsync<ListMetricAlertsResult>(null, cancellationToken).ConfigureAwait(false);
			// Returns the alert list held in the reply object.
			return result.MetricAlerts;
		}

		public Task<object> RemoveMetricAlertAsync(string name)
		{
		    return RemoveMetricAlertAsync(name, CancellationToken.None);
		}

        public async Task<object> RemoveMetricAlertAsync(string name, CancellationToken cancellationToken)
        {
            // Only null is rejected; an empty name is sent to the server unchanged.
            if (name == null)
            {
                throw new ArgumentNullException("name", "name is null");
            }

            return await this.removeMetricAlertService.SendRequestAsync<object>(name, cancellationToken).ConfigureAwait(false);
        }
    }
}
