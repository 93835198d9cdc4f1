namespace EvteNex.ClientInterface.Utils
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Utility functions for making statements about the runtime environment.
    /// </summary>
    internal static class PropertyUtils
    {
        /// <summary>
        /// Returns the type of operating system from the perspective of
        /// <code>System.Environment.OSVersion.Platform</code> as a
        /// String value:
        /// "Windows", "Unix" or "MacOSX".
        /// </summary>
        /// <returns>
        /// The OS environment.
        /// </returns>
        public static string GetOS()
        {
            // All four Windows platform IDs collapse to "Windows". Any platform not listed gives
            // "Unknown", which is not among the documented values.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                case PlatformID.Win32S:
                case PlatformID.WinCE:
                    return "Windows";
                case PlatformID.Unix:
                    return "Unix";
                case PlatformID.MacOSX:
                    return "MacOSX";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Returns Diffusion's representation of the runtime environment
        /// by returning a string in the format
        /// <code>DOTNET_[OS]_[VERSION]</code>.
        /// </summary>
        /// <returns>
        /// The property value.
        /// </returns>
        public static string GetEnvironmentProperty()
        {
            // The invariant culture keeps the output independent of the local culture. The version
            // appears in its dotted form, for example "DOTNET_Unix_" followed by the runtime
            // version.
            return string.Format(CultureInfo.InvariantCulture, "DOTNET_{0}_{1}", GetOS(),
                Environment.Version);
        }
    }
}
