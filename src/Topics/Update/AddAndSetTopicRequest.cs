using System;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.Topics.Update
{
    /// <summary>
    /// A request to add a topic and set its value.
    /// </summary>
    ///
    /// <since>6.0.0</since>
    /// <preliminary>
    /// This type is currently in preliminary form and is subject to change in future releases.
    /// </preliminary>
    internal sealed class AddAndSetTopicRequest : IRequest
    {
        /// <summary>
        /// The topic's path.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// The topic's specification.
        /// </summary>
        public ITopicSpecification Specification { get; }

        /// <summary>
        /// The topic's new value.
        /// </summary>
        public IBytes Value { get; }

        /// <summary>
        /// The topic's update constraint.
        /// </summary>
        public IUpdateConstraint Constraint { get; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AddAndSetTopicRequest"/> class.
        /// </summary>
        ///
        /// <param name="path">The path of the topic.</param>
        /// <param name="specification">
        /// The <see cref="ITopicSpecification"/> of the topic to be added.
        /// </param>
        /// <param name="value">
        /// The serialized value to be set on the topic.
        /// </param>
        /// <param name="constraint">
        /// The <see cref="IUpdateConstraint"/> to be used for setting the
        /// value.
        /// </param>
        public AddAndSetTopicRequest(string path,
            ITopicSpecification specification,
            IBytes value,
            IUpdateConstraint constraint)
        {
            // Every field is required, so equality and hashing can use them without null checks.
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Specification =
                specification ?? throw new ArgumentNullException(nameof(specification));
            Value = value ?? throw new ArgumentNullException(nameof(value));
            Constraint =
                constraint ?? throw new ArgumentNullException(nameof(constraint));
        }

        /// <inheritdoc />
        public int GetSize()
        {
            // The size comes from the serializer, so it always matches the encoded form of this
            // request.
            return AddAndSetTopicRequestSerializer.GetSize(this);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var request = obj as AddAndSetTopicRequest;

            // Equality is field by field, so it depends on each field's own Equals; two requests
            // with equal content in separately built Value or Constraint objects match only if
            // those types define value equality.
            return request != null &&
                Path == request.Path &&
                Specification.Equals(request.Specification) &&
                Value.Equals(request.Value) &&
                Constraint.Equals(request.Constraint);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(
                Path.GetHashCode(),
                Specification.GetHashCode(),
                Value.GetHashCode(),
                Constraint.GetHashCode());
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"Path={Path}, Specification={{{Specification}}}, " +
                $"Value={{{Value}}}, Constraint={{{Constraint}}}";
        }
    }
}
