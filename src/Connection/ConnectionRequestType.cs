/*
 * Exposes a single connection request type with byte value 2, and the private constructor stops
 * any other instance from being created.
 */
namespace EvteNex.ClientInterface.Connection
{
	internal sealed class ConnectionRequestType
	{
		public static readonly ConnectionRequestType RECONNECTION_REQUEST = new ConnectionRequestType(2);

		private readonly byte value;

		private ConnectionRequestType(byte value)
		{
			this.value = value;
		}

		public byte AsByte()
		{
			return value;
		}
	}
}
