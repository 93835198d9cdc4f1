/*
 * Declares the four update source states as byte-coded enum instances, each carrying a code, an
 * internal enum tag and a flag saying whether the state is active.
 */
using System;
using EvteNex.DiffusionCore;

namespace EvteNex.ClientInterface.CommandServices.Sources
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateSourceState : ByteCodeEnum<UpdateSourceState>
  {
    /// <summary>
    /// Whether this update source state is in the ACTIVE state
    /// </summary>
    public bool IsActive { get; private set; }

    public static UpdateSourceState INIT = new UpdateSourceState(UpdateSourceStateEnum.INIT, 0, false);
    /// <summary>
    /// ACTIVE, with code 1, is the only state whose IsActive is true.
    /// </summary>
    public static UpdateSourceState ACTIVE = new UpdateSourceState(UpdateSourceStateEnum.ACTIVE, 1, true);
    public static UpdateSourceState CLOSED = new UpdateSourceState(UpdateSourceStateEnum.CLOSED, 2, false);
    public static UpdateSourceState STANDBY = new UpdateSourceState(UpdateSourceStateEnum.STANDBY, 3, false);

    /// <summary>
    /// Values used to determine associated code enum.
    /// </summary>
    private enum UpdateSourceStateEnum
    {
      INIT,
      ACTIVE,
      CLOSED,
      STANDBY
    }

    /// <summary>
    /// Because the constructor is private, code outside this class cannot add further states.
    /// </summary>
    private UpdateSourceState(UpdateSourceStateEnum type, byte value, bool active)
    {
      INTERNAL_ENUM =  type;
      Code = value;
      IsActive = active;
    }


    public byte Value
    {
      get { return Code; }
    }
  }
}
