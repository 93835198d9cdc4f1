/*
 * Carries a request to set a topic's value under an update constraint, made up of path, topic
 * type, encoded value and constraint. Path, value and constraint must be non-null, and the
 * equality, hashing and size members rely on that. The size estimate comes from
 * SetTopicRequestSerializer.GetSize, and two requests are equal when all four parts are equal.
 */
using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// Set request.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class SetTopicRequest : IRequest
    {
        public string Path { get; }
        public TopicType TopicType { get; }
        public IBytes Value { get; }
        public IUpdateConstraint Constraint { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="topicType">The topic type</param>
        /// <param name="value">The value.</param>
        /// <param name="constraint">The constraint.</param>
        /// <since>5.10</since>
        public SetTopicRequest(string path, TopicType topicType,
            IBytes value, IUpdateConstraint constraint)
        {
            TopicType = topicType;
            // These checks let Equals, GetHashCode and the serializer use the properties without
            // null guards; topic type is an enum value and needs no check.
            Path = path ?? throw new ArgumentNullException("path");
            Value = value ?? throw new ArgumentNullException("value");
            Constraint = constraint ?? throw new ArgumentNullException("constraint");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public int GetSize()
        {
            // Defers to the serializer, so the estimate follows the same fields that the
            // serializer writes.
            return SetTopicRequestSerializer.GetSize(this);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            SetTopicRequest request = obj as SetTopicRequest;
            return request != null
                && TopicType == request.TopicType
                && Path == request.Path
                && Constraint.Equals(request.Constraint)
                && Value.Equals(request.Value);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override int GetHashCode()
        {
            return HashCode.Combine(TopicType.GetHashCode(),
                Path.GetHashCode(),
                Constraint.GetHashCode(),
                Value.GetHashCode());
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override string ToString()
        {
            // The doubled braces print literal braces around the constraint and value text.
            return string.Format("Path={0}, Type={1}, Constraint={{{2}}}, Value={{{3}}}",
                Path, TopicType, Constraint, Value);
        }
    }
}
