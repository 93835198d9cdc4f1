namespace EvteNex.ClientInterface.Client.Session
{
	using System;
	using EvteNex.DiffusionCore;

	/// <summary>
	/// The CloseReason class represents the possible states a session can be in.
	/// </summary>
	public class CloseReason
		: ByteCodeEnum<CloseReason>
	{
		/// <summary>
		/// The order of these members sets each reason's byte code, so inserting or reordering
		/// members changes the values that go on the wire.
		/// </summary>
		private enum CloseReasonEnum
		{
			CONNECTION_LOST,
			IO_EXCEPTION,
			CLIENT_UNRESPONSIVE,
			MESSAGE_QUEUE_LIMIT_REACHED,
			CLOSED_BY_CLIENT,
			MESSAGE_TOO_LARGE,
			INTERNAL_ERROR,
			INVALID_INBOUND_MESSAGE,
			ABORTED,
			LOST_MESSAGES,
			SERVER_CLOSING,
			CLOSED_BY_CONTROLLER,
			FAILED_OVER,
			EXPIRED,
			REVOKED,
			SESSION_TAKEN_OVER
		}

		private CloseReason( CloseReasonEnum view )
		{
			this.INTERNAL_ENUM = view;
			// The byte code is the enum's ordinal; for example CONNECTION_LOST is 0 and
			// SESSION_TAKEN_OVER is 15.
			this.Code = (byte)view;
		}

		/// <summary>
		/// An existing network connection to the Diffusion™ server was interrupted.
		/// </summary>
		public static readonly CloseReason CONNECTION_LOST = new CloseReason( CloseReasonEnum.CONNECTION_LOST );

		/// <summary>
		/// An unexpected exception was thrown by the network protocol.
		/// </summary>
		public static readonly CloseReason IO_EXCEPTION = new CloseReason( CloseReasonEnum.IO_EXCEPTION );

		/// <summary>
		/// The session was closed because no response was received from the server within a period
		/// of time.
		/// </summary>
		public static readonly CloseReason CLIENT_UNRESPONSIVE = new CloseReason( CloseReasonEnum.CLIENT_UNRESPONSIVE );

		/// <summary>
		/// The session reached the upper limit on the number of sent messages that were
		/// awaiting acknowledgment from the other end of the session.
		/// Because we've lost count of what we have sent, we have no choice but to close.
		/// </summary>
		public static readonly CloseReason MESSAGE_QUEUE_LIMIT_REACHED = new CloseReason( CloseReasonEnum.MESSAGE_QUEUE_LIMIT_REACHED );

		/// <summary>
		/// The session was closed by the client application.
		/// </summary>
		public static readonly CloseReason CLOSED_BY_CLIENT = new CloseReason( CloseReasonEnum.CLOSED_BY_CLIENT );

		/// <summary>
		/// The session was closed because a message was sent or received that exceeded the maximum
		/// message size.
		/// </summary>
		public static readonly CloseReason MESSAGE_TOO_LARGE = new CloseReason( CloseReasonEnum.MESSAGE_TOO_LARGE );

		/// <summary>
		/// An internal error occurred, for example a required service was not available or an
		/// out-of-memory condition was encountered.
		/// </summary>
		public static readonly CloseReason INTERNAL_ERROR = new CloseReason( CloseReasonEnum.INTERNAL_ERROR );

		/// <summary>
		/// The session was closed because an invalid packet, packet sequence or packet size was
		/// received.
		/// </summary>
		public static readonly CloseReason INVALID_INBOUND_MESSAGE = new CloseReason( CloseReasonEnum.INVALID_INBOUND_MESSAGE );

		/// <summary>
		/// A transport level abort event was observed, representing an abrupt termination of the
		/// transport.
		/// </summary>
		public static readonly CloseReason ABORTED = new CloseReason( CloseReasonEnum.ABORTED );

		/// <summary>
		/// The session is in recovery, however the session buffer had insufficient size to
		/// recover the session from the point of disconnection.
		/// </summary>
		public static readonly CloseReason LOST_MESSAGES = new CloseReason( CloseReasonEnum.LOST_MESSAGES );

		/// <summary>
		/// The session was closed by the Diffusion™ server.
		/// </summary>
		[Obsolete("Since 6.6 the SERVER_CLOSING CloseReason is deprecated and will be removed in a future release.")]
		public static readonly CloseReason SERVER_CLOSING = new CloseReason( CloseReasonEnum.SERVER_CLOSING );

		/// <summary>
		/// The session was closed by another client in a controlling session group.
		/// </summary>
		public static readonly CloseReason CLOSED_BY_CONTROLLER = new CloseReason( CloseReasonEnum.CLOSED_BY_CONTROLLER );

		/// <summary>
		/// The session has transparently failed over to another server.
		/// </summary>
		public static readonly CloseReason FAILED_OVER = new CloseReason( CloseReasonEnum.FAILED_OVER );

		/// <summary>
		/// The session has expired.
		/// </summary>
		public static readonly CloseReason EXPIRED = new CloseReason( CloseReasonEnum.EXPIRED );

		/// <summary>
		/// The session has been revoked.
		/// </summary>
		public static readonly CloseReason REVOKED = new CloseReason( CloseReasonEnum.REVOKED );

		/// <summary>
		/// The session has been taken over in a fail-over fault tolerant group.
		/// </summary>
		public static readonly CloseReason SESSION_TAKEN_OVER = new CloseReason( CloseReasonEnum.SESSION_TAKEN_OVER );
	}
}
