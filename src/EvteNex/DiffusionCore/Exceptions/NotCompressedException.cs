/*
 * Declares an obsolete exception with no parameters, which is created with the fixed
 * invalid-encoding text held in the constant below.
 */
namespace EvteNex.DiffusionCore.Exceptions
{
    using System;

    [Obsolete("This type is no longer used and will be removed in a future release.")]
    public class NotCompressedException : DiffusionException
    {
        private const string NotCOMPRESSED = "Invalid Message Encoding";

        public NotCompressedException() : base(NotCOMPRESSED)
        {
        }
    }
}
