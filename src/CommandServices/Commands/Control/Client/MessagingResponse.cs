using System;
using EvteNex.ClientInterface.Data;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Represents a message response consisting of data type and serialized response pair,
    /// which are deserialized on the receiving side.
    /// </summary>
    internal sealed class MessagingResponse
    {
        /// <summary>
        /// Non-null, data type of the response body.
        /// </summary>
        public IDataType DataType { get; }

        /// <summary>
        /// Non-null, data of response body.
        /// </summary>
        public IInternalBytes Response { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingResponse" /> class.
        /// </summary>
        /// <param name="responseDataType">Non-null, data type of the response body.</param>
        /// <param name="response">Non-null, data of response body.</param>
        public MessagingResponse(IDataType responseDataType, IInternalBytes response)
        {
            DataType = responseDataType ?? throw new ArgumentNullException(nameof(responseDataType));
            Response = response ?? throw new ArgumentNullException(nameof(response));
        }
        
        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // DataType is compared by reference, and Response uses its own Equals.
            return obj is MessagingResponse other && DataType == other.DataType && Response.Equals(other.Response);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(DataType.GetHashCode(), Response.GetHashCode());
        }

        public override string ToString()
        {
            return $"{nameof(MessagingResponse)}[{DataType.TypeName}, {Response}]";
        }
    }
}
