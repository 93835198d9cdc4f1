/*
 * Hands out new topic details builders, looked up either by builder interface type or by topic
 * type. The constructor fills two maps of factory delegates. Each builder registered through Add
 * goes into both maps. The universal builder is keyed once by its interface and once for each
 * universal topic type, with that type preset. Every lookup calls a factory or constructor, so
 * callers get a fresh builder.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Topics;

namespace EvteNex.ClientInterface.TopicDetails.Details
{
    internal class TopicDetailsBuilderFactory : ITopicDetailsBuilderFactory
    {

        /// <summary>
        /// Keyed by builder interface type, such as typeof(IRecordTopicDetailsBuilder), and read by
        /// the generic CreateDetailsBuilder.
        /// </summary>
        private readonly IDictionary<Type, Func<ITopicDetailsBuilder<ITopicDetails>>> _builderFactoriesByTopicDetailsType =
            new Dictionary<Type, Func<ITopicDetailsBuilder<ITopicDetails>>>();
        private readonly IDictionary<TopicType, Func<ITopicDetailsBuilder<ITopicDetails>>> _builderFactoriesByTopicType =
            new Dictionary<TopicType, Func<ITopicDetailsBuilder<ITopicDetails>>>();

        public TopicDetailsBuilderFactory()
        {
            Add<IRoutingTopicDetailsBuilder, IRoutingTopicDetails>(
                TopicType.ROUTING, () => new RoutingTopicDetailsBuilder()
            );
            Add<ISlaveTopicDetailsBuilder, ISlaveTopicDetails>(TopicType.SLAVE, () => new SlaveTopicDetailsBuilder());
            Add<IStatelessTopicDetailsBuilder, IStatelessTopicDetails>(
                TopicType.STATELESS_FANOUT, () => new StatelessTopicDetailsBuilder()
            );
            Add<ISingleValueTopicDetailsBuilder, ISingleValueTopicDetails>(
                TopicType.SINGLE_VALUE, () => new SingleValueTopicDetailsBuilder()
            );
            Add<IRecordTopicDetailsBuilder, IRecordTopicDetails>(
                TopicType.RECORD, () => new RecordTopicDetailsBuilder()
            );
            
            _builderFactoriesByTopicDetailsType[typeof(IUniversalTopicDetailsBuilder)] =
                () => new UniversalTopicDetailsBuilder();
            foreach (var topicType in UniversalTopicDetails.TopicTypes)
            {
                // The foreach variable is fresh on each pass, so each lambda presets its own topic
                // type; for example, the JSON entry builds with JSON.
                _builderFactoriesByTopicType[topicType] = () => new UniversalTopicDetailsBuilder().SetTopicType(topicType);
            }
        }

        public TB CreateDetailsBuilder<TB>() where TB : ITopicDetailsBuilder<ITopicDetails>
        {
            // A builder interface with no entry raises InvalidOperationException.
            if (!_builderFactoriesByTopicDetailsType.TryGetValue(typeof(TB), out var factory))
            {
                throw new InvalidOperationException($"No builder implementation for type '{typeof(TB).Name}'.");
            }

            try
            {
                // If the built object cannot be cast to TB, the same InvalidOperationException is
                // raised as for a missing entry.
                return (TB) factory();
            }
            catch (InvalidCastException)
            {
                throw new InvalidOperationException($"No builder implementation for type '{typeof(TB).Name}'.");
            }
        }

        public ITopicDetailsBuilder<ITopicDetails> CreateDetailsBuilder(TopicType topicType)
        {
            if (topicType == TopicType.UNKNOWN)
            {
                throw new ArgumentException("Unknown topic type not supported.", nameof(topicType));
            }
            
            // Universal types are built directly with the type preset, without going through the
            // map.
            if (UniversalTopicDetails.TopicTypes.Contains(topicType))
            {
                return new UniversalTopicDetailsBuilder().SetTopicType(topicType);
            }

            // For a topic type with no entry, the dictionary indexer throws KeyNotFoundException.
            return _builderFactoriesByTopicType[topicType]();
        }

        private void Add<TBuilder, TTopicDetails>(TopicType topicType, 
            Func<ITopicDetailsBuilder<TBuilder, TTopicDetails>> factory)
            where TBuilder : class, ITopicDetailsBuilder<TBuilder, TTopicDetails>
            where TTopicDetails : class, ITopicDetails
        {
            // The same factory serves both lookups. Storing it as a factory of
            // ITopicDetailsBuilder<ITopicDetails> relies on Func covariance.
            _builderFactoriesByTopicDetailsType[typeof(TBuilder)] = factory;
            _builderFactoriesByTopicType[topicType] = factory;
        }
    }
}
