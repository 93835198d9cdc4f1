/*
 * Converts a filter role change result to and from a stream. Write emits the changed-session count
 * as a 32-bit integer and then the error reports through the injected error report serializer.
 * ReadUnchecked reads the count and the reports back in that order. Because one
 * ErrorReportSerializer instance handles each report in both directions, writer and reader share
 * its format.
 */
using System.IO;

using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// The <see cref="ChangeAuthorisationRolesFilterResultSerializer"/> knows how to
  /// serialize/deserialize a <see cref="ChangeAuthorisationRolesFilterResult"/>.
  ///
  /// @since 6.0
  /// </summary>
  sealed class ChangeAuthorisationRolesFilterResultSerializer : AbstractSerializer<ChangeAuthorisationRolesFilterResult>
  {
    /// <summary>
    /// Stored by the constructor without a null check.
    /// </summary>
    private readonly ErrorReportSerializer errorReportSerializer;

    public ChangeAuthorisationRolesFilterResultSerializer(ErrorReportSerializer errorReportSerializer)
    {
      this.errorReportSerializer = errorReportSerializer;
    }

    /// <inheritdoc/>
    public override void Write(Stream output, ChangeAuthorisationRolesFilterResult value)
    {
      EncodedDataCodec.WriteInt32(output, value.SessionChangedCount);
      WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
    }

    protected override ChangeAuthorisationRolesFilterResult ReadUnchecked(Stream input)
    {
      var sessionChangedCount = EncodedDataCodec.ReadInt32(input);
      // The list read back is wrapped as read-only so it fits the result's IReadOnlyList property.
      var errors = ReadList<IErrorReport>(input, errorReportSerializer).AsReadOnly();

      return new ChangeAuthorisationRolesFilterResult(sessionChangedCount, errors);
    }
  }
}
