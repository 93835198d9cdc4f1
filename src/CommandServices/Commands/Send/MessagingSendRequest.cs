using System;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services;

namespace EvteNex.ClientInterface.CommandServices.Commands.Send
{
    /// <summary>
    /// Contains the send message service request arguments.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class is threadsafe.
    /// </para>
    /// </remarks>
    internal sealed class MessagingSendRequest : IRequest
    {
        /// <summary>
        /// Gets the target path.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the data type to be passed as the request message body in a 'send to path' message.
        /// </summary>
        public IDataType DataType { get; }

        /// <summary>
        /// Gets the contents of the request.
        /// </summary>
        public IInternalBytes Request { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingSendRequest"/> class.
        /// </summary>
        /// <param name="path">the path.</param>
        /// <param name="requestDataType">the data type used to convert the request from Bytes to zero, one or more native types.</param>
        /// <param name="request">the contents of the request.</param>
        public MessagingSendRequest(string path,
            IDataType requestDataType,
            IInternalBytes request)
        {
            // All three arguments are required; Equals, GetHashCode and ToString dereference them
            // without null checks.
            Path = path ?? throw new ArgumentNullException("path");
            DataType = requestDataType ?? throw new ArgumentNullException("requestDataType");
            Request = request ?? throw new ArgumentNullException("request");
        }

        /// <summary>
        /// Returns the number of bytes required to serialize this message.
        /// </summary>
        /// <returns>the number of bytes to serialize this message.</returns>
        public int GetSize()
        {
            // Size is computed by the serializer so the estimate and the encoding live together.
            return MessagingSendRequestSerializer.GetSize(this);
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;

            var asOther = obj as MessagingSendRequest;
            // DataType is compared by reference, so two requests match only when they share the
            // same data type instance.
            return asOther != null
                && Path == asOther.Path
                && DataType == asOther.DataType
                && Request.Equals(asOther.Request);
        }

        public override int GetHashCode()
        {
            // Hash combines the same three fields that Equals compares, keeping equal requests in
            // one bucket.
            return HashCode.Combine(
                Path.GetHashCode(),
                DataType.GetHashCode(),
                Request.GetHashCode());
        }

        public override string ToString()
        {
            // ToString shows the data type by its name and not the instance.
            return string.Format(
                "{0}[{1}, {2}, {3}]",
                "MessagingSendRequest", Path, DataType.TypeName, Request);
        }
    }
}
