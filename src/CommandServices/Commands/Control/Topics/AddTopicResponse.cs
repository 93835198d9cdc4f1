using System;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Topics
{
    /// <summary>
    /// Status values for response sent when adding a topic to a client.
    /// </summary>
    internal enum AddTopicResponseStatus : byte
    {
        /// <summary>
        /// Indicates that add topic was successful.
        /// </summary>
        OK = 0x00,

        /// <summary>
        /// Indicates that add topic was successful, and was obtained from a cache.
        /// </summary>
        OK_CACHED = 0x01,

        /// <summary>
        /// The topic could not be added.
        /// </summary>
        FAIL = 0x02,

        /// <summary>
        /// The cache of recently added topics stored using the reference is missing the referenced entry.
        /// </summary>
        CACHE_FAILURE = 0x03
    }

    /// <summary>
    /// Sent from client to server to indicate the success and failure or 'add topic' requests. If an 'add topic' request that
    /// was successful it is referred to as OK, on failure FAIL_XXX enumerates possible reasons for the failure if failure reason
    /// is required by external monitoring components in the main system. All failure statuses will cause the topic to not
    /// be added and should be viewed as fatal. Should other communications rely on the topic they will fault with a
    /// topic error.
    /// </summary>
    internal class AddTopicResponse
    {
        /// <summary>
        /// Shared instances for the statuses that carry no fail reason; the reader returns these
        /// rather than allocating.
        /// </summary>
        public static readonly AddTopicResponse OK = new AddTopicResponse(AddTopicResponseStatus.OK);

        public static readonly AddTopicResponse OK_CACHED =
            new AddTopicResponse(AddTopicResponseStatus.OK_CACHED);

        /// <summary>
        /// Named RECACHE but holds status CACHE_FAILURE, which IsOk still reports as true because
        /// no fail reason is set.
        /// </summary>
        public static readonly AddTopicResponse RECACHE =
            new AddTopicResponse(AddTopicResponseStatus.CACHE_FAILURE);

        /// <summary>
        /// The status.
        /// </summary>
        public AddTopicResponseStatus Status { get; private set; }

        /// <summary>
        /// The reason for failure if the status if <see cref="AddTopicResponseStatus.FAIL"/>
        /// </summary>
        public TopicAddFailReason? FailReason { get; private set; }

        /// <summary>
        /// True if there is no <see cref="FailReason"/>.
        /// </summary>
        public bool IsOk
        {
            // Only the FAIL status sets a reason, so this is true for OK, OK_CACHED and
            // CACHE_FAILURE alike.
            get { return !FailReason.HasValue; }
        }

        private AddTopicResponse(AddTopicResponseStatus status)
        {
            Status = status;
            FailReason = null;
        }

        /// <summary>
        /// Constructs an instance of <see cref="AddTopicResponse"/>.
        /// </summary>
        /// <param name="failReason">
        /// The failure reason
        /// </param>
        public AddTopicResponse(TopicAddFailReason failReason)
        {
            Status = AddTopicResponseStatus.FAIL;
            // Every response built with a reason has status FAIL, which is what makes the writer's
            // unconditional .Value safe.
            FailReason = failReason;
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var rhs = obj as AddTopicResponse;
            if (rhs != null)
            {
                // Status is compared as well as the reason, so OK and OK_CACHED differ even though
                // both have no reason.
                return
                    rhs.Status == Status &&
                    rhs.FailReason == FailReason;
            }
            return false;
        }

        /// <summary>
        /// <see cref="object.GetHashCode()"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hash uses only the reason; the no-reason statuses share a hash, which is allowed
            // because hash equality need not imply Equals.
            return HashCode.Calculate(HashCode.INITIAL_HASH, FailReason);
        }

        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            var content = new System.Text.StringBuilder("Add Topic Response: ");
            content.Append(Status);
            if (FailReason != null)
            {
                content.Append('=');
                content.Append(FailReason);
            }

            return content.ToString();
        }
    }

    /// <summary>
    /// Serialiser for <see cref="AddTopicResponse"/>.
    /// </summary>
    internal class AddTopicResponseSerialiser :
        AbstractSerialiser<AddTopicResponse>
    {
        #region IPushSerialiser implementation

        /// <inheritdoc />
        /// <exception cref="IOException">
        /// Failed to write.
        /// </exception>
        public override void Write(Stream output, AddTopicResponse value)
        {
            var responseStatus = value.Status;
            EncodedDataCodec.WriteByte(output, responseStatus.ToByte());

            // The reason byte is written only for FAIL; the reader expects exactly one extra byte
            // in that case and none otherwise.
            if (responseStatus == AddTopicResponseStatus.FAIL)
            {
                EncodedDataCodec.WriteByte(output, (byte)value.FailReason.Value);
            }
        }

        /// <inheritdoc />
        /// <exception cref="IOException">
        /// Failed to read.
        /// </exception>
        protected override AddTopicResponse ReadUnchecked(Stream input)
        {
            var statusByte = EncodedDataCodec.ReadByte(input);

            AddTopicResponseStatus status;
            try
            {
                // An argument error from the converter is rethrown as invalid data so callers see
                // a stream format failure.
                status = AddTopicResponseStatusConverter.FromByte(statusByte);
            }
            catch (ArgumentException invalidStatus)
            {
                throw new InvalidDataException(invalidStatus.Message, invalidStatus);
            }

            switch (status)
            {
                case AddTopicResponseStatus.OK:
                    return AddTopicResponse.OK;
                case AddTopicResponseStatus.OK_CACHED:
                    return AddTopicResponse.OK_CACHED;
                case AddTopicResponseStatus.CACHE_FAILURE:
                    return AddTopicResponse.RECACHE;
                // Only FAIL reaches here, since the converter rejects every byte above
                // CACHE_FAILURE.
                default:
                {
                    var failByte = EncodedDataCodec.ReadByte(input);

                    TopicAddFailReason reason;
                    try
                    {
                        // A reason byte the converter rejects is likewise reported as invalid
                        // data.
                        reason = TopicAddFailReasonConverter.FromByte(failByte);
                    }
                    catch (ArgumentException invalidReason)
                    {
                        throw new InvalidDataException(invalidReason.Message, invalidReason);
                    }

                    return new AddTopicResponse(reason);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Provides byte conversions for <see cref="AddTopicResponseStatus" />.
    /// </summary>
    internal static class AddTopicResponseStatusConverter
    {
        /// <summary>
        /// The highest acceptable value.
        /// </summary>
        private const byte HIGHEST = (byte)AddTopicResponseStatus.CACHE_FAILURE;

        /// <summary>
        /// Converts a <see cref="AddTopicResponseStatus"/> instance to byte.
        /// </summary>
        /// <param name="value">
        /// The status value.
        /// </param>
        /// <returns>
        /// The corresponding byte value.
        /// </returns>
        public static byte ToByte(this AddTopicResponseStatus value)
        {
            return (byte)value;
        }

        /// <summary>
        /// Converts a byte value to an instance of <see cref="AddTopicResponseStatus"/>.
        /// </summary>
        /// <param name="value">
        /// The byte value.
        /// </param>
        /// <returns>
        /// The corresponding <see cref="AddTopicResponseStatus"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// If the byte value does not correspond to a valid enumeration value.
        /// </exception>
        public static AddTopicResponseStatus FromByte(byte value)
        {
            // Example: byte 3 maps to CACHE_FAILURE, byte 4 throws.
            if (value > HIGHEST)
            {
                throw new ArgumentException(string.Format("Invalid 'add topic' response status {0}.", value), "value");
            }
            return (AddTopicResponseStatus)value;
        }
    }
}
