/*
 * Defines the fixed set of connection response codes, each with a byte value, a message and an
 * outcome category. A static constructor uses reflection to gather every public static
 * ResponseCode field into a byte-keyed lookup for FromByte, so each code is one shared instance
 * and can be compared by reference. The category decides IsSuccess and IsRetriable, and which
 * exception CheckSuccess throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text;
using EvteNex.DiffusionCore.Buffering;

namespace EvteNex.ClientInterface.Connection.Response
{
	internal sealed class ResponseCode
	{
		/// <summary>
		/// Three codes are successes (OK, RECONNECTED and RECONNECTED_WITH_MESSAGE_LOSS), only
		/// ERROR is retriable, REJECTED and AUTHENTICATION_FAILED are authentication failures, and
		/// the rest are fatal.
		/// </summary>
		public static readonly ResponseCode OK =
			new ResponseCode(
				CodeValue.OK,
				"Connected successfully",
				ResponseType.SUCCESS);

		public static readonly ResponseCode DOWNGRADE =
			new ResponseCode(
				CodeValue.DOWNGRADE,
				"Server does not support the requested protocol level",
				ResponseType.FATAL);

		public static readonly ResponseCode RECONNECTED =
			new ResponseCode(
				CodeValue.RECONNECTED,
				"Reconnected successfully",
				ResponseType.SUCCESS);

		public static readonly ResponseCode RECONNECTED_WITH_MESSAGE_LOSS =
			new ResponseCode(
				CodeValue.RECONNECTED_WITH_MESSAGE_LOSS,
				"Reconnected with message loss",
				ResponseType.SUCCESS);

		public static readonly ResponseCode REJECTED =
			new ResponseCode(
				CodeValue.REJECTED,
				"Connection rejected",
				ResponseType.FATAL_AUTHENTICATION);

		public static readonly ResponseCode CONNECTION_UNSUPPORTED =
			new ResponseCode(
				CodeValue.CONNECTION_UNSUPPORTED,
				"Connection type not supported by connector",
				ResponseType.FATAL);

		public static readonly ResponseCode LICENSE_EXCEEDED =
			new ResponseCode(
				CodeValue.LICENSE_EXCEEDED,
				"Connection rejected due to license limit",
				ResponseType.FATAL);

		public static readonly ResponseCode RECONNECTION_UNSUPPORTED =
			new ResponseCode(
				CodeValue.RECONNECTION_UNSUPPORTED,
				"Reconnection not supported by connector",
				ResponseType.FATAL);

		public static readonly ResponseCode CONNECTION_PROTOCOL_ERROR =
			new ResponseCode(
				CodeValue.CONNECTION_PROTOCOL_ERROR,
				"Connection failed - protocol error",
				ResponseType.FATAL);

		public static readonly ResponseCode AUTHENTICATION_FAILED =
			new ResponseCode(
				CodeValue.AUTHENTICATION_FAILED,
				"Authentication failed",
				ResponseType.FATAL_AUTHENTICATION);

		public static readonly ResponseCode UNKNOWN_SESSION =
			new ResponseCode(
				CodeValue.UNKNOWN_SESSION,
				"Reconnection failed - the session is unknown",
				ResponseType.FATAL);

		public static readonly ResponseCode RECONNECTION_FAILED_MESSAGE_LOSS =
			new ResponseCode(
				CodeValue.RECONNECTION_FAILED_MESSAGE_LOSS,
				"Reconnection failed due to message loss",
				ResponseType.FATAL);

		public static readonly ResponseCode ERROR =
			new ResponseCode(
				CodeValue.ERROR,
				"Connection failed due to server error",
				ResponseType.RETRIABLE);

		public byte Value { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// Read-only once the static constructor has filled it.
		/// </summary>
		private static readonly IReadOnlyDictionary<byte, ResponseCode> RESPONSE_CODES;
		private readonly byte[] valueBytes;
		private readonly string description;
		private readonly ResponseType responseType;

		public static IEnumerable<ResponseCode> Values => RESPONSE_CODES.Values;

		enum CodeValue : byte
		{
			OK = 100,
			DOWNGRADE = 102,
			RECONNECTED = 105,
			RECONNECTED_WITH_MESSAGE_LOSS = 106,
			REJECTED = 111,
			CONNECTION_UNSUPPORTED = 112,
			LICENSE_EXCEEDED = 113,
			RECONNECTION_UNSUPPORTED = 114,
			CONNECTION_PROTOCOL_ERROR = 115,
			AUTHENTICATION_FAILED = 116,
			UNKNOWN_SESSION = 117,
			RECONNECTION_FAILED_MESSAGE_LOSS = 118,
			ERROR = 127,
		}

		/// <summary>
		/// Unknown bytes throw ArgumentException, which the response deserializer turns into a
		/// deserialization error.
		/// </summary>
		public static ResponseCode FromByte(byte value)
		{
			if (!RESPONSE_CODES.ContainsKey(value))
			{
				throw new ArgumentException("No valid response code found for " + value, "value");
			}
			return RESPONSE_CODES[value];
		}

		/// <summary>
		/// Static field initializers run before this body, so every code instance already exists
		/// when reflection reads it. GetFields() returns public fields only, and the as cast skips
		/// any field that is not a ResponseCode.
		/// </summary>
		static ResponseCode()
		{
			var codes = new Dictionary<byte, ResponseCode>();
			foreach (FieldInfo field in typeof(ResponseCode).GetFields())
			{
				if (field.IsStatic)
				{
					var responseCode = field.GetValue(null) as ResponseCode;
					if (responseCode != null)
					{
						// Dictionary.Add throws on a repeated key, so two codes that share a byte
						// value would make type initialization fail.
						codes.Add(responseCode.Value, responseCode);
					}
				}
			}
			RESPONSE_CODES = new ReadOnlyDictionary<byte, ResponseCode>(codes);
		}

		public bool IsSuccess => responseType == ResponseType.SUCCESS;

		public bool IsRetriable => responseType == ResponseType.RETRIABLE;

		/// <summary>
		/// Outcome category that holds what CheckSuccess does: nothing for success, otherwise throw
		/// a category-specific exception that carries the code's message.
		/// </summary>
		private sealed class ResponseType
		{
			private readonly Action<string> checkSuccessAction;

			private ResponseType(Action<string> onCheckSuccess)
			{
				checkSuccessAction = onCheckSuccess;
			}

			public void CheckSuccess(string message)
			{
				// Success has no action, so checking a successful code returns without throwing.
				if (checkSuccessAction == null)
				{
					return;
				}
				checkSuccessAction(message);
			}

			public static readonly ResponseType SUCCESS =
				new ResponseType(null);

			public static readonly ResponseType RETRIABLE =
				new ResponseType(message => throw new ConnectionException(message));

			public static readonly ResponseType FATAL =
				new ResponseType(message => throw new FatalConnectionException(message));

			public static readonly ResponseType FATAL_AUTHENTICATION =
				new ResponseType(message => throw new AuthenticationException(message));
		}

		private ResponseCode(CodeValue value, String message, ResponseType responseType)
		{
			Value = (byte)value;
			Message = message;
			this.responseType = responseType;

			// This is the code's decimal digits as text: OK (100) gives "100", whose ASCII bytes
			// are '1', '0' and '0'. The description then reads "OK - 100 Connected successfully",
			// because formatting the enum value prints its name.
			var valueString = Convert.ToString((byte)value);
			valueBytes = Encoding.ASCII.GetBytes(valueString);
			description = string.Format("{0} - {1} {2}", value, valueString, message);
			this.responseType = responseType;
		}

		/// <summary>
		/// Writes the decimal digits as ASCII and not the single code byte, which is three bytes
		/// for every code here since all the values lie from 100 to 127.
		/// </summary>
		public void PutASCII(ByteBuffer buffer)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}
			buffer.Put(valueBytes, 0, valueBytes.Length);
		}

		/// <summary>
		/// Throws ConnectionException, FatalConnectionException or AuthenticationException
		/// according to the category, with Message as the text; success codes return normally.
		/// </summary>
		public void CheckSuccess()
		{
			responseType.CheckSuccess(Message);
		}

		public override string ToString()
		{
			return description;
		}
	}
}
