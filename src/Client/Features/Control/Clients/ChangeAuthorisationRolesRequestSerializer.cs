using System.IO;

using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.CommandServices.Commands.Control.Client;
using EvteNex.ClientInterface.Session;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
  /// <summary>
  /// The <see cref="ChangeAuthorisationRolesRequestSerializer"/> knows how to
  /// serialize/deserialize a <see cref="ChangeAuthorisationRolesRequest"/>.
  /// @since 5.6
  /// </summary>
  sealed class ChangeAuthorisationRolesRequestSerializer
    : AbstractSessionIdRequestSerializer<ChangeAuthorisationRolesRequest>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ChangeAuthorisationRolesRequestSerializer"/> class.
    /// </summary>
    /// <param name="sessionIdSerializer">
    /// The session identifier serializer.
    /// This may not be null.
    /// </param>
    public ChangeAuthorisationRolesRequestSerializer(SessionIdSerializer sessionIdSerializer)
      : base(sessionIdSerializer)
    {
    }

    /// <inheritdoc/>
    protected override void CompleteWrite(Stream output, ChangeAuthorisationRolesRequest value)
    {
      // The base class handles the session identifier. Only the two role collections follow,
      // removals first.
      WriteReadonlyStrings(output, value.RolesToRemove);
      WriteReadonlyStrings(output, value.RolesToAdd);
    }

    /// <inheritdoc/>
    protected override ChangeAuthorisationRolesRequest CompleteRead(Stream input, IInternalSessionId sessionId)
    {
      // Reads the roles in the order CompleteWrite wrote them. The session identifier is already
      // read and passed in.
      var rolesToRemove = ReadStrings(input);
      var rolesToAdd = ReadStrings(input);

      return new ChangeAuthorisationRolesRequest(sessionId, rolesToRemove, rolesToAdd);
    }
  }
}
