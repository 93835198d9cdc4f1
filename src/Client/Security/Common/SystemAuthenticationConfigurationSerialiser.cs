using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A <see cref="ISerialiser{ISystemAuthenticationConfiguration}"/> implementation for <see cref="ISystemAuthenticationConfiguration"/>s.
	/// </summary>
	internal class SystemAuthenticationConfigurationSerialiser : AbstractSerialiser<ISystemAuthenticationConfiguration>
	{
		private readonly SystemPrincipalSerialiser thePrincipalSerialiser;

		public SystemAuthenticationConfigurationSerialiser(SystemPrincipalSerialiser principalSerialiser)
		{
			thePrincipalSerialiser = principalSerialiser;
		}

		/// <summary>
		/// See <see cref="ISerialiser{T}.Write(Stream, T)"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If any argument is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="value"/> has invalid elements.</exception>
		/// <exception cref="IOException">If any <see cref="IOException"/> is thrown by the stream.</exception>
		public override void Write(Stream output, ISystemAuthenticationConfiguration value)
		{
			// Field order is principals, anonymous action code, roles; ReadUnchecked reads in that
			// order.
			WriteCollection(output, thePrincipalSerialiser, value.Principals);
			EncodedDataCodec.WriteByte(output, value.AnonymousAction.Code);
			WriteStrings(output, value.RolesForAnonymousSessions);
		}

		/// <summary>
		/// See <see cref="AbstractSerialiser{T}.ReadUnchecked(Stream)"/>.
		/// </summary>
		protected override ISystemAuthenticationConfiguration ReadUnchecked(Stream input)
		{
			var principals = ReadList(input, thePrincipalSerialiser);

			// Read anonymous connection action
			var anonymousAction = CodeEnum<AnonymousConnectionAction, byte>.FromCode(EncodedDataCodec.ReadByte(input));
			var roles = new ReadOnlyCollection<string>(ReadStrings(input));
			
			// The roles become a set, so duplicates read from the stream collapse to one.
			return new SystemAuthenticationConfiguration(principals, anonymousAction, new HashSet<string>(roles));
		}
	}
}
