/*
 * Byte flag values; ALL ORs ZLIB and UNIFIED, giving 0x0A.
 */
namespace EvteNex.ClientInterface.Connection
{
    internal enum ConnectionCapabilities : byte
    {
        ZLIB = 0x02,
        UNIFIED = 0x08,
        ALL = ZLIB | UNIFIED
    }
}
