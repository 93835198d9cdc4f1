using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Security.Common
{
	/// <summary>
	/// A <see cref="ISerializer{ISystemPrincipal}"/> implementation for <see cref="ISystemPrincipal"/>s.
	/// </summary>
	internal class SystemPrincipalSerializer : AbstractSerializer<ISystemPrincipal>
	{
		/// <summary>
		/// See <see cref="ISerializer{T}.Write(Stream, T)"/>.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If any argument is <c>null</c>.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="value"/> has invalid elements.</exception>
		/// <exception cref="IOException">If any <see cref="IOException"/> is thrown by the stream.</exception>
		public override void Write(Stream output, ISystemPrincipal value)
		{
			EncodedDataCodec.WriteString(output, value.Name);

			var assignedRoles = value.AssignedRoles;
			// The role count is written before the roles so the reader knows how many strings
			// follow.
			EncodedDataCodec.WriteInt32(output, assignedRoles.Count);

			foreach (var assignedRole in assignedRoles)
			{
				EncodedDataCodec.WriteString(output, assignedRole);
			}
		}

		/// <summary>
		/// See <see cref="AbstractSerializer{T}.ReadUnchecked(Stream)"/>.
		/// </summary>
		protected override ISystemPrincipal ReadUnchecked(Stream input)
		{
			var name = EncodedDataCodec.ReadString(input);

			var numRoles = EncodedDataCodec.ReadInt32(input);
			var roles = new List<string>();

			// A zero or negative count yields no roles.
			for (var n = 0; n < numRoles; n++)
			{
				roles.Add(EncodedDataCodec.ReadString(input));
			}

			return new SystemPrincipal(name, roles.AsReadOnly());
		}
	}
}
