/*
 * Defines a closed set of update outcomes, each a shared instance that pairs a one-byte code with
 * an error reason, and maps a received byte back to its instance. Static initializers run in
 * textual order, so every named response exists before the VALUES lookup table is filled from
 * their codes. Because the class does not override Equals, responses compare by reference, which
 * works because FromByte hands out the shared instances.
 */
using System;
using System.Collections.Generic;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features.Control.Topics;

namespace EvteNex.ClientInterface.CommandServices.Sources.Update
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal sealed class UpdateSourceUpdateResponse
  {
    /// <summary>
    /// Successfully updated value
    /// </summary>
    public static readonly UpdateSourceUpdateResponse SUCCESS = new UpdateSourceUpdateResponse(0, null);

    /// <summary>
    /// The update was incompatible
    /// </summary>
    public static readonly UpdateSourceUpdateResponse INCOMPATIBLE_UPDATE = new UpdateSourceUpdateResponse(1, TopicUpdaterErrorReason.INCOMPATIBLE_UPDATE);

    /// <summary>
    /// The update failed
    /// </summary>
    public static readonly UpdateSourceUpdateResponse UPDATE_FAILED = new UpdateSourceUpdateResponse(2, TopicUpdaterErrorReason.UPDATE_FAILED);

    /// <summary>
    /// The updater was invalid
    /// </summary>
    public static readonly UpdateSourceUpdateResponse INVALID_UPDATER = new UpdateSourceUpdateResponse(3, TopicUpdaterErrorReason.INVALID_UPDATER);

    public static readonly UpdateSourceUpdateResponse MISSING_TOPIC = new UpdateSourceUpdateResponse(4, TopicUpdaterErrorReason.MISSING_TOPIC);

    public static readonly UpdateSourceUpdateResponse INVALID_ADDRESS = new UpdateSourceUpdateResponse(5, TopicUpdaterErrorReason.INVALID_ADDRESS);

    public static readonly UpdateSourceUpdateResponse DUPLICATES = new UpdateSourceUpdateResponse(6, TopicUpdaterErrorReason.DUPLICATES);

    public static readonly UpdateSourceUpdateResponse EXCLUSIVE_UPDATER_CONFLICT = new UpdateSourceUpdateResponse(7, TopicUpdaterErrorReason.EXCLUSIVE_UPDATER_CONFLICT);

    public static readonly UpdateSourceUpdateResponse DELTA_WITHOUT_VALUE = new UpdateSourceUpdateResponse(8, TopicUpdaterErrorReason.DELTA_WITHOUT_VALUE);

    public static readonly UpdateSourceUpdateResponse CLUSTER_REPARTITION = new UpdateSourceUpdateResponse(9, ErrorReason.CLUSTER_REPARTITION);

    public static readonly UpdateSourceUpdateResponse INCOMPATIBLE_STATE = new UpdateSourceUpdateResponse(10, ErrorReason.INCOMPATIBLE_STATE);

    /// <summary>
    /// An explicit static constructor, even an empty one, makes the runtime run the static
    /// initializers at first use of the type rather than at a time of its own choosing.
    /// </summary>
    static UpdateSourceUpdateResponse()
    {
    }

    public UpdateSourceUpdateResponse(Byte code, ErrorReason reason)
    {
      this.code = code;
      Reason = reason;
    }

    private readonly byte code;

    /// <summary>
    /// Keys come from each instance's code, so a new response needs its own entry here with a code
    /// no other entry uses; a duplicate key throws during type initialization.
    /// </summary>
    private static readonly Dictionary<Byte, UpdateSourceUpdateResponse> VALUES = new Dictionary<Byte, UpdateSourceUpdateResponse>
          {
            {SUCCESS.code, SUCCESS},
            {INCOMPATIBLE_UPDATE.code, INCOMPATIBLE_UPDATE},
            {UPDATE_FAILED.code, UPDATE_FAILED},
            {INVALID_UPDATER.code, INVALID_UPDATER},
            {MISSING_TOPIC.code, MISSING_TOPIC},
            {INVALID_ADDRESS.code, INVALID_ADDRESS},
            {DUPLICATES.code, DUPLICATES},
            {EXCLUSIVE_UPDATER_CONFLICT.code, EXCLUSIVE_UPDATER_CONFLICT},
            {DELTA_WITHOUT_VALUE.code, DELTA_WITHOUT_VALUE},
            {CLUSTER_REPARTITION.code, CLUSTER_REPARTITION},
            {INCOMPATIBLE_STATE.code, INCOMPATIBLE_STATE},
          };

    public static UpdateSourceUpdateResponse FromByte(byte value)
    {
      UpdateSourceUpdateResponse response;
      // Unknown codes give null, for example FromByte(11) with the codes 0 to 10 shown here, so
      // callers must check for it.
      return VALUES.TryGetValue(value, out response) ? response : null;
    }

    public bool IsError
    {
      // Among the shown instances only SUCCESS has a null reason, so it alone reports no error.
      get { return Reason != null; }
    }

    /// <summary>
    /// The reason associated with this update response, or null if update was successful
    /// </summary>
    public ErrorReason Reason { get; }

    public byte ToByte()
    {
      return code;
    }
  }
}
