using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails
{
    /// <summary>
    /// Base class for topic details implementing the basic infrastructure.
    /// </summary>
    internal abstract class AbstractTopicDetails : IInternalTopicDetails
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">The topic type.</param>
        /// <param name="attributes">The attributes, <c>null</c> for basic details.</param>
        protected AbstractTopicDetails(TopicType type, ITopicDetailsAttributes attributes)
        {
            Type = type;
            // Null attributes mean basic details: the specification then carries only the type and
            // no properties.
            if (attributes == null)
            {
                Attributes = null;
                Level = TopicDetailsLevel.BASIC;
                TopicSpecification = new Client.Topics.Details.TopicSpecification(type);
            }
            else
            {
                Attributes = NewAttributes(attributes);
                Level = TopicDetailsLevel.FULL;
                // The properties are copied, so the entries added below never change the caller's
                // attributes.
                var properties = new Dictionary<string, string>(attributes.Properties);
                if (attributes.TidiesOnUnsubscribe)
                {
                    // The tidy flag and, for slave topics, the master path are folded into the
                    // specification properties, so the specification alone describes the topic.
                    properties[EvteNex.ClientInterface.Client.Topics.Details.TopicSpecificationProperty.TidyOnUnsubscribe] = "true";
                }
                if (type == TopicType.SLAVE)
                {
                    // This cast assumes SLAVE details always arrive with
                    // SlaveTopicDetailsAttributes; any other attributes type throws
                    // InvalidCastException here.
                    properties[TopicSpecificationProperty.SlaveMasterTopic] =
                        ((SlaveTopicDetailsAttributes)attributes).MasterTopic;
                }
                TopicSpecification = new Client.Topics.Details.TopicSpecification(
                    type,
                    new ReadOnlyDictionary<string, string>(properties));
            }
        }


        /// <summary>
        /// Abstract factory method to be implemented by specific topic details implementations.
        /// </summary>
        /// <param name="attributes">The attributes to wrap; non-<c>null</c>.</param>
        /// <returns>Wrapped attributes.</returns>
        protected abstract ITopicDetailsAttributes NewAttributes(ITopicDetailsAttributes attributes);


        /// <see cref="EvteNex.ClientInterface.Client.Topics.ITopicDetails.Level" />
        public TopicDetailsLevel Level { get; }


        /// <see cref="EvteNex.ClientInterface.Client.Topics.ITopicDetails.Type" />
        public TopicType Type { get; }


        /// <see cref="EvteNex.ClientInterface.Client.Topics.ITopicDetails.Attributes" />
        public ITopicDetailsAttributes Attributes { get; }


        /// <see cref="ITopicDetails.TopicSpecification" />
        public ITopicSpecification TopicSpecification { get; }


        /// <see cref="object.Equals(object)" />
        [SuppressMessage(
           "Microsoft.Design",
           "CA1065:ReviewMisleadingFieldNames",
           MessageId = "TopicDetailsAttributes",
           Justification = "Comparing with related type.")]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var ad = obj as AbstractTopicDetails;
            // TopicSpecification is left out of equality because it is derived from Type and
            // Attributes.
            return ad != null &&
                Type == ad.Type &&
                Level == ad.Level &&
                EqualityComparer<ITopicDetailsAttributes>.Default.Equals(Attributes, ad.Attributes);
        }


        /// <see cref="object.GetHashCode()" />
        public override int GetHashCode()
        {
            // The hash combines the same three fields that Equals compares, with null attributes
            // hashing as 0, so equal details hash equally.
            return HashCode.Combine(Type.GetHashCode(), Level.GetHashCode(), Attributes?.GetHashCode() ?? 0);
        }


        /// <see cref="object.ToString()" />
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("Type=").Append(Type).
                Append(", Level=").Append(Level);
            if (Attributes != null)
            {
                sb.Append(", Attributes=[").Append(Attributes).Append("]");
            }
            return sb.ToString();
        }


        /// <summary>
        /// An instance representing "no topic" which is used to supply invalid topic details.
        /// </summary>
        public static readonly None NONE = new None();

        /// <summary>
        /// Individual instances of this class represent "no topic" which can be used to supply invalid topic details.
        /// </summary>
        internal sealed class None : IInternalTopicDetails
        {
            /// <see cref="IInternalTopicDetails.TopicSpecification"/>
            public ITopicSpecification TopicSpecification { get { return null; } }


            /// <summary>
            /// Gets the topic reference; always 0.
            /// </summary>
            public int Reference { get { return 0; } }


            /// <see cref="EvteNex.ClientInterface.Client.Topics.ITopicDetails.Level" />
            public TopicDetailsLevel Level { get { return TopicDetailsLevel.BASIC; } }


            /// <see cref="EvteNex.ClientInterface.Client.Topics.ITopicDetails.Type" />
            public TopicType Type { get { return TopicType.UNKNOWN; } }


            /// <see cref="EvteNex.ClientInterface.Client.Topics.ITopicDetails.Attributes" />
            public ITopicDetailsAttributes Attributes { get { return null; } }


            /// <see cref="object.ToString()" />
            public override string ToString()
            {
                // None has an empty text form so that it adds nothing when printed among real
                // details.
                return string.Empty;
            }
        }
    }
}
