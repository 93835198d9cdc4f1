/*
 * Encodes a remote server definition as a fixed sequence of fields and decodes it back into a
 * RemoteServer. Write and ReadUnchecked must keep the same order: type byte, name, URL collection,
 * principal, connection options, missing-topic notification filter, connector. Connection options
 * go through a count-prefixed map in which each option is replaced by the one-byte code of its
 * matching RemoteServerConnectionOptionType, looked up in this instance's table; reading turns
 * each code back into an option. A missing filter or connector is sent as an empty string and
 * decoded back to null.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.RemoteServers;
using EvteNex.ClientInterface.CommandServices.Serializers;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{

    /// <summary>
    /// Serializer for <see cref="IRemoteServer"/>.
    /// </summary>
    internal class RemoteServerSerialiser : AbstractSerializer<IRemoteServer>
    {
        #region Write fields

        /// <summary>
        /// {@inheritdoc}
        /// </summary>
        public override void Write(Stream output, IRemoteServer value)
        {
            // Write needs the concrete RemoteServer type; any other IRemoteServer implementation
            // makes this cast throw InvalidCastException.
            var remoteServer = (RemoteServer)value;
            // The type is sent as one byte, so its enum value must fit in 0..255 to survive the
            // round trip.
            EncodedDataCodec.WriteByte(output, (byte)remoteServer.RemoteServerType);
            EncodedDataCodec.WriteString(output, remoteServer.Name);
            WriteCollection(output, new CommandSerializers.StringSerializer(), remoteServer.Urls);
            EncodedDataCodec.WriteString(output, remoteServer.Principal);
            WriteMap(output, remoteServer.ConnectionOptions);

            // A null filter is written as an empty string, and ReadUnchecked maps an empty string
            // back to null, so an empty filter and a missing one both arrive as null.
            string notificationFilter = remoteServer.MissingTopicNotificationFilter;
            if (notificationFilter == null)
            {
                EncodedDataCodec.WriteString(output, string.Empty);
            }
            else
            {
                EncodedDataCodec.WriteString(output, notificationFilter);
            }

            // Follows the same null-to-empty rule as the filter above.
            string connector = remoteServer.Connector;
            if (connector == null)
            {
                EncodedDataCodec.WriteString(output, string.Empty);
            }
            else
            {
                EncodedDataCodec.WriteString(output, connector);
            }
        }

        /// <summary>
        /// Writes an Int32 entry count and then, for each entry, the option's byte code followed by
        /// its string value; an empty map is just a count of 0.
        /// </summary>
        protected void WriteMap(Stream output, IReadOnlyDictionary<RemoteServerConnectionOption, string> map)
        {
            EncodedDataCodec.WriteInt32(output, map.Count);
            foreach (var entry in map)
            {
                EncodedDataCodec.WriteByte(output, GetRemoteServerConnectionOptionType(entry.Key).Code);
                EncodedDataCodec.WriteString(output, entry.Value);
            }
        }


        /// <summary>
        /// Pairs each of the eight connection options with its wire type; an option not listed here
        /// cannot be written.
        /// </summary>
        private readonly Dictionary<RemoteServerConnectionOption, RemoteServerConnectionOptionType> map =
            new Dictionary<RemoteServerConnectionOption, RemoteServerConnectionOptionType>
            {
                {
                    RemoteServerConnectionOption.RECONNECTION_TIMEOUT,
                    RemoteServerConnectionOptionType.RECONNECTION_TIMEOUT
                },
                {
                    RemoteServerConnectionOption.RETRY_DELAY,
                    RemoteServerConnectionOptionType.RETRY_DELAY
                },
                {
                    RemoteServerConnectionOption.RECOVERY_BUFFER_SIZE,
                    RemoteServerConnectionOptionType.RECOVERY_BUFFER_SIZE
                },
                {
                    RemoteServerConnectionOption.INPUT_BUFFER_SIZE,
                    RemoteServerConnectionOptionType.INPUT_BUFFER_SIZE
                },
                {
                    RemoteServerConnectionOption.OUTPUT_BUFFER_SIZE,
                    RemoteServerConnectionOptionType.OUTPUT_BUFFER_SIZE
                },
                {
                    RemoteServerConnectionOption.MAXIMUM_QUEUE_SIZE,
                    RemoteServerConnectionOptionType.MAXIMUM_QUEUE_SIZE
                },
                {
                    RemoteServerConnectionOption.CONNECTION_TIMEOUT,
                    RemoteServerConnectionOptionType.CONNECTION_TIMEOUT
                },
                {
                    RemoteServerConnectionOption.WRITE_TIMEOUT,
                    RemoteServerConnectionOptionType.WRITE_TIMEOUT
                }
            };

        private RemoteServerConnectionOptionType GetRemoteServerConnectionOptionType(RemoteServerConnectionOption value)
        {
            // Throws ArgumentException for any option missing from the table, which stops Write
            // partway through, after the earlier fields have already reached the stream.
            if (!map.TryGetValue(value, out RemoteServerConnectionOptionType remoteServerConnectionOptionType))
            {
                throw new ArgumentException("Invalid remote server connection option");
            }

            return remoteServerConnectionOptionType;
        }

        #endregion

        #region Reading


        /// <summary>
        /// Mirrors WriteMap by reading the count and then that many code-and-value pairs.
        /// </summary>
        private Dictionary<RemoteServerConnectionOption, string> ReadMap(Stream input)
        {
            var optionsMap = new Dictionary<RemoteServerConnectionOption, string>();
            var options = EncodedDataCodec.ReadInt32(input);

            for (var i = 0; i < options; ++i)
            {
                // The code is read before its value, matching the order WriteMap uses.
                byte optionCode = EncodedDataCodec.ReadByte(input);
                string optionValue = EncodedDataCodec.ReadString(input);
                RemoteServerConnectionOption connectionOption =
                    RemoteServerConnectionOptionType.FromCode(optionCode).GetEnum();

                // Add throws ArgumentException if two entries decode to the same option.
                optionsMap.Add(connectionOption, optionValue);
            }

            return optionsMap;
        }

        /// <summary>
        /// {@inheritdoc}
        /// </summary>
        protected override IRemoteServer ReadUnchecked(Stream input)
        {
            // Fields are read in exactly the order Write emits them; reordering either side would
            // shift and misread every later field.
            byte remoteServerType = EncodedDataCodec.ReadByte(input);
            string registeredName = EncodedDataCodec.ReadString(input);
            IReadOnlyCollection<string> urls =
                ReadCollection(input, new CommandSerializers.StringSerializer());
            string principal = EncodedDataCodec.ReadString(input);
            Dictionary<RemoteServerConnectionOption, string> connectionOptions = ReadMap(input);
            string notificationFilter = EncodedDataCodec.ReadString(input);
            string connector = EncodedDataCodec.ReadString(input);

            // Empty filter and connector strings become null here, undoing Write's null-to-empty
            // step; the type byte is cast straight back to the enum with no range check.
            return new RemoteServer
            (
                (RemoteServerType)remoteServerType,
                registeredName,
                urls.ToList(),
                principal,
                connectionOptions,
                notificationFilter.Length == 0 ? null : notificationFilter,
                connector.Length == 0 ? null : connector
            );
        }

        #endregion

    }
}
