using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Service context.
    /// </summary>
    /// <date>10 June 2016</date>
    /// <since>5.7</since>
    internal sealed class ServiceContext
    {
        /// <summary>
        /// Topic create service.
        /// </summary>
        public IServiceReference CreateService { get; }

        /// <summary>
        /// Topic create and set service.
        /// </summary>
        public IServiceReference CreateAndSetService { get; }

        /// <summary>
        /// Validate service.
        /// </summary>
        public IServiceReference ValidateService { get; }

        /// <summary>
        /// Topic set service.
        /// </summary>
        public IServiceReference SetService { get; }

        /// <summary>
        /// Topic delta set service.
        /// </summary>
        public IServiceReference DeltaService { get; }

        /// <summary>
        /// Add topic service.
        /// </summary>
        public IServiceReference AddTopicService { get; }

        /// <summary>
        /// Add topic and set service.
        /// </summary>
        public IServiceReference AddAndSetTopicService { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="createService">create service</param>
        /// <param name="createAndSetService">create and set service</param>
        /// <param name="validateService">validate service</param>
        /// <param name="setService">set service</param>
        /// <param name="deltaService">delta set service</param>
        /// <param name="addTopicService">add topic service</param>
        /// <param name="addAndSetTopicService">add topic and set service</param>
        public ServiceContext(IServiceReference createService, IServiceReference createAndSetService, IServiceReference validateService, IServiceReference setService, IServiceReference deltaService, IServiceReference addTopicService, IServiceReference addAndSetTopicService)
        {
            // Stores the references as given, with no null checks, so a missing service only fails
            // when it is first used.
            CreateService = createService;
            CreateAndSetService = createAndSetService;
            ValidateService = validateService;
            SetService = setService;
            DeltaService = deltaService;
            AddTopicService = addTopicService;
            AddAndSetTopicService = addAndSetTopicService;
        }
    }
}
