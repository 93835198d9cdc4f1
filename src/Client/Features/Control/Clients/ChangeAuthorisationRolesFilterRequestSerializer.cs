/*
 * Converts a filter-based role change request to and from a stream. Write emits the filter string,
 * then the roles to remove, then the roles to add, and ReadUnchecked reads those three fields back
 * in the same order to rebuild the request.
 */
using System.IO;

using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// The <see cref="ChangeAuthorisationRolesFilterRequestSerializer"/> knows how to serialize/deserialize a
  /// <see cref="ChangeAuthorisationRolesFilterRequest"/>.
  ///
  /// @since 6.0
  /// </summary>
  sealed class ChangeAuthorisationRolesFilterRequestSerializer : AbstractSerializer<ChangeAuthorisationRolesFilterRequest>
  {
    /// <inheritdoc/>
    public override void Write(Stream output, ChangeAuthorisationRolesFilterRequest value)
    {
      EncodedDataCodec.WriteString(output, value.Filter);
      WriteReadonlyStrings(output, value.RolesToRemove);
      WriteReadonlyStrings(output, value.RolesToAdd);
    }

    /// <inheritdoc/>
    protected override ChangeAuthorisationRolesFilterRequest ReadUnchecked(Stream input)
    {
      // These reads must stay in the same order as the writes in Write; swapping the two role
      // reads would silently exchange removals and additions.
      var filter = EncodedDataCodec.ReadString(input);
      var rolesToRemove = ReadStrings(input);
      var rolesToAdd = ReadStrings(input);

      return new ChangeAuthorisationRolesFilterRequest(filter, rolesToRemove, rolesToAdd);
    }
  }
}
