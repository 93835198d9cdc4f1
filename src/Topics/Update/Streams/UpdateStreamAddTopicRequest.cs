using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Topics.Update.Streams
{
    /// <summary>
    /// Request to add a topic and return the latest value on that topic.
    /// </summary>
    /// <date>10 June 2016</date>
    /// <since>5.7</since>
    internal sealed class UpdateStreamAddTopicRequest : Services.IRequest
    {
        /// <summary>
        /// Topic.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Topic specification.
        /// </summary>
        public ITopicSpecification Specification { get; }

        /// <summary>
        /// Constraint.
        /// </summary>
        public IUpdateConstraint Constraint { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="path">topic path</param>
        /// <param name="specification">topic specification</param>
        /// <param name="constraint">updated constraint</param>
        public UpdateStreamAddTopicRequest(string path, ITopicSpecification specification, IUpdateConstraint constraint)
        {
            // All three parts are required; a null part throws at construction, so Equals and
            // GetHashCode never see one.
            Path = path ?? throw new ArgumentNullException("path");
            Specification = specification ?? throw new ArgumentNullException("specification");
            Constraint = constraint ?? throw new ArgumentNullException("constraint");
        }

        /// <summary>
        /// Gives the serializer's size estimate for this request.
        /// </summary>
        public int GetSize()
        {
            return UpdateStreamAddTopicRequestSerializer.GetSize(this);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            return obj is UpdateStreamAddTopicRequest that && this.Path == that.Path && this.Specification.Equals(that.Specification) && this.Constraint.Equals(that.Constraint);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Path.GetHashCode(), Specification.GetHashCode(), Constraint.GetHashCode());
        }

        public override string ToString()
        {
            // The doubled braces print literal braces around the specification and the constraint.
            return string.Format("Path={0}\\, Specification={{{1}}}, Constraint={{{2}}}", this.Path, this.Specification, this.Constraint);
        }
    }
}
