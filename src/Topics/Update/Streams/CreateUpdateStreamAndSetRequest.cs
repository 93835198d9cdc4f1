/*
 * Carries the data for a request to create an update stream on a topic path and set a value, under
 * an update constraint. It holds the same four parts as SetTopicRequest. Path, value and
 * constraint are required at construction, so Equals, GetHashCode and GetSize can use them without
 * guards. The size estimate is delegated to CreateUpdateStreamAndSetRequestSerializer.
 */
using System;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Topics.Update;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Request to create an update stream and set a value.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class CreateUpdateStreamAndSetRequest : IRequest
    {
        public string Path { get; }
        public TopicType TopicType { get; }
        public IBytes Value { get; }
        public Client.Features.IUpdateConstraint Constraint { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="topicType">The topic type of the update stream.</param>
        /// <param name="value">The Value to set.</param>
        /// <param name="constraint">The constraint to use.</param>
        /// <since>5.10</since>
        public CreateUpdateStreamAndSetRequest(string path, TopicType topicType,
            IBytes value, Client.Features.IUpdateConstraint constraint)
        {
            // Topic type is an enum value and needs no null check; each of the other three throws
            // ArgumentNullException when null.
            TopicType = topicType;
            Path = path ?? throw new ArgumentNullException("path");
            Value = value ?? throw new ArgumentNullException("value");
            Constraint = constraint ?? throw new ArgumentNullException("constraint");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public int GetSize()
        {
            return CreateUpdateStreamAndSetRequestSerializer.GetSize(this);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            CreateUpdateStreamAndSetRequest request = obj as CreateUpdateStreamAndSetRequest;
            // Checks path and topic type first, so requests for different topics are rejected
            // before their values and constraints are compared.
            return request != null
                    && Path == request.Path
                    && TopicType == request.TopicType
                    && Value.Equals(request.Value)
                    && Constraint.Equals(request.Constraint);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override int GetHashCode()
        {
            // Combines the hashes of all four parts that Equals compares, so equal requests hash
            // alike.
            return HashCode.Combine(
                    Path.GetHashCode(),
                    TopicType.GetHashCode(),
                    Value.GetHashCode(),
                    Constraint.GetHashCode());
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override string ToString()
        {
            // The doubled braces print literal braces around the value and constraint text.
            return string.Format("Path={0}\\, TopicType={1}, Value={{{2}}}, Constraint={{{3}}}",
                this.Path, this.TopicType, this.Value, this.Constraint);
        }
    }
}
