using System;

namespace EvteNex.ClientInterface.Client.Details
{
    /// <summary>
    /// Client longitude and latitude details.
    /// </summary>
    /// <seealso cref="IClientLocation"/>
    [Obsolete("ICoordinates is only used by the IClientLocation interface which is also deprecated. This interface will be removed in a future release.")]
    public interface ICoordinates 
    {
        /// <returns>The latitude</returns>
        float Latitude { get; }

        /// <returns>The longitude</returns>
        float Longitude { get; }
    }
}
