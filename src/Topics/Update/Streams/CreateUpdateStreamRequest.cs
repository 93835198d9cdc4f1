using System;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Sub-request for creating an update stream request.
    /// </summary>
    /// <since>5.10</since>
    internal sealed class CreateUpdateStreamRequest : IRequest
    {
        public string Path { get; }
        public TopicType TopicType { get; }
        public Client.Features.IUpdateConstraint Constraint { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="topicType">The topic type of the update stream</param>
        /// <param name="constraint">The constraint to use.</param>
        /// <since>5.10</since>
        public CreateUpdateStreamRequest(string path, TopicType topicType, Client.Features.IUpdateConstraint constraint)
        {
            TopicType = topicType;
            Path = path ?? throw new ArgumentNullException("path");
            Constraint = constraint ?? throw new ArgumentNullException("constraint");
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public int GetSize()
        {
            return CreateUpdateStreamRequestSerializer.GetSize(this);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            CreateUpdateStreamRequest request = obj as CreateUpdateStreamRequest;
            return request != null
                    && Path == request.Path
                    && TopicType == request.TopicType
                    && Constraint.Equals(request.Constraint);
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override int GetHashCode()
        {
            return HashCode.Combine(Path.GetHashCode(), TopicType.GetHashCode(), Constraint.GetHashCode());
        }

        // Javadoc inherited.
        /// <since>5.10</since>
        public override string ToString()
        {
            return string.Format("Path={0}\\, TopicType={1}, Constraint={{{2}}}", Path, TopicType, Constraint);
        }
    }
}
