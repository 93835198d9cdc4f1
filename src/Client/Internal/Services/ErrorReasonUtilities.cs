namespace EvteNex.ClientInterface.Client.Internal.Services
{
    using System;

    using EvteNex.ClientInterface.Client.Callbacks;
    using EvteNex.ClientInterface.Client.Session;
    using EvteNex.ClientInterface.Client.Types;
    using EvteNex.ClientInterface.Conversation;
    using EvteNex.ClientInterface.Services;

    internal static class ErrorReasonUtilities
    {


        public static ErrorReason ExceptionToErrorReason(this Exception reason)
        {
            // Arm order matters when an exception matches more than one type; anything
            // unrecognized becomes COMMUNICATION_FAILURE.
            return reason switch {
                SessionClosedException sce => ErrorReason.SESSION_CLOSED,
                OperationCanceledException oce => ErrorReason.REQUEST_TIME_OUT,
                ErrorReasonException rx => rx.ErrorReason,
                Conversation.RegisteredHandlerException ce => ErrorReason.CALLBACK_EXCEPTION,
                _ => ErrorReason.COMMUNICATION_FAILURE
            };
        }
    }
}
