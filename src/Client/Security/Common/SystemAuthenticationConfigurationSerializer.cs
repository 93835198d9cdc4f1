using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EvteNex.ClientInterface.Authentication;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A <see cref="ISerializer{ISystemAuthenticationConfiguration}"/> implementation for <see cref="ISystemAuthenticationConfiguration"/>s.
	/// </summary>
	internal class SystemAuthenticationConfigurationSerializer : AbstractSerializer<ISystemAuthenticationConfiguration>
	{
		private readonly SystemPrincipalSerializer thePrincipalSerialiser;
		private readonly SessionPropertyValidationSerializer thePropertyValidationSerializer = new SessionPropertyValidationSerializer();

		public SystemAuthenticationConfigurationSerializer() : this(new SystemPrincipalSerializer())
		{
		}

		public SystemAuthenticationConfigurationSerializer(SystemPrincipalSerializer principalSerialiser)
		{
			thePrincipalSerialiser = principalSerialiser;
		}

		/// <summary>
		/// See <see cref="ISerializer{T}.Write(Stream, T)"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If any argument is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="value"/> has invalid elements.</exception>
		/// <exception cref="IOException">If any <see cref="IOException"/> is thrown by the stream.</exception>
		public override void Write(Stream output, ISystemAuthenticationConfiguration value)
		{
			// Field order is principals, anonymous action code, roles; ReadUnchecked reads in that
			// order.
			WriteReadonlyCollection(output, thePrincipalSerialiser, value.Principals);
			EncodedDataCodec.WriteByte(output, (byte)value.AnonymousAction);
			WriteReadonlyStrings(output, value.RolesForAnonymousSessions);
			// The trusted client-proposed properties follow, each name with its validation.
			WriteReadOnlyDictionary(output, value.TrustedClientProposedProperties, EncodedDataCodec.WriteString, thePropertyValidationSerializer.Write);
		}

		/// <summary>
		/// See <see cref="AbstractSerializer{T}.ReadUnchecked(Stream)"/>.
		/// </summary>
		protected override ISystemAuthenticationConfiguration ReadUnchecked(Stream input)
		{
			var principals = ReadList(input, thePrincipalSerialiser);

			// Read anonymous connection action
			var anonymousAction = (AnonymousConnectionAction)EncodedDataCodec.ReadByte(input);
			var roles = new ReadOnlyCollection<string>(ReadStrings(input));
			var trusted = ReadDictionary(input, EncodedDataCodec.ReadString, thePropertyValidationSerializer.Read);
			
			// The roles become a set, so duplicates read from the stream collapse to one.
			return new SystemAuthenticationConfiguration(principals, anonymousAction, new HashSet<string>(roles), trusted);
		}
	}
}
