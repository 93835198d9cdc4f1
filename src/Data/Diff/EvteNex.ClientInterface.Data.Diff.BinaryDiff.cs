/*
 * Exposes the Myers binary diff as a single shared instance.
 */
namespace EvteNex.ClientInterface.Data.Diff
{
    internal static class BinaryDiff
    {
        public static IBinaryDiff MyersDiff { get { return MyersBinaryDiff.Instance; } }
    }
}
