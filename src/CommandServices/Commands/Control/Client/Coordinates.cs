/*
 * Latitude and longitude pair, with a shared UNKNOWN_COORDINATES instance holding NaN in both.
 * Equality compares the raw bit patterns of the floats rather than their numeric values, which
 * keeps it consistent with the bit-exact encoding used by the location serializer.
 */
using System;
using System.Text;
using EvteNex.ClientInterface.Client.Details;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// INTERNAL: Will be removed in a future release.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class Coordinates : ICoordinates
    {
        /// <summary>
        /// NaN marks an unknown value; ToString prints "Unknown Coordinates" only when both are
        /// NaN.
        /// </summary>
        public static ICoordinates UNKNOWN_COORDINATES = new Coordinates(float.NaN, float.NaN);

        public float Latitude { get; private set; }
        public float Longitude { get; private set; }

        public Coordinates(float latitude, float longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var other = obj as Coordinates;
            // With a bitwise comparison, two NaN values with the same bits are equal, where ==
            // would return false. Also, 0.0f and -0.0f are unequal here, where == would return
            // true.
            return other != null
                && (BitConverter.ToInt32(BitConverter.GetBytes(Latitude), 0) == BitConverter.ToInt32(BitConverter.GetBytes(other.Latitude), 0)
                    && BitConverter.ToInt32(BitConverter.GetBytes(Longitude), 0) == BitConverter.ToInt32(BitConverter.GetBytes(other.Longitude), 0));
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Latitude.GetHashCode(), Longitude.GetHashCode());
        }

        public override string ToString()
        {
            // Both values must be NaN; a single NaN falls through to the numeric format.
            if (float.IsNaN(Latitude) && float.IsNaN(Longitude))
            {
                return "Unknown Coordinates";
            }
            return new StringBuilder().AppendFormat("Latitude={0}, Longitude={1}", Latitude, Longitude).ToString();
        }
    }
}
