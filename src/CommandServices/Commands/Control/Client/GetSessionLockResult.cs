/*
 * Carries optional session lock details. Each read of NONE builds a new instance with null
 * details, so callers must compare against it with Equals and not by reference.
 */
using EvteNex.ClientInterface.Client.Features.Control.Clients;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    internal class GetSessionLockResult
    {
        public static GetSessionLockResult NONE
        {
            get { return new GetSessionLockResult(null); }
        }

        public ISessionLockDetails LockDetails { get; set; }

        public GetSessionLockResult(ISessionLockDetails lockDetails)
        {
            LockDetails = lockDetails;
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            var asOther = obj as GetSessionLockResult;
            // object.Equals treats two null details as equal, so any two NONE instances compare
            // equal.
            return asOther != null && object.Equals(LockDetails, asOther.LockDetails);
        }

        public override int GetHashCode()
        {
            // Null details hash to 0.
            return LockDetails?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return "GetSessionLockResult" +
                " [Details=" + (LockDetails?.ToString()) +
                "]";
        }
    }
}
