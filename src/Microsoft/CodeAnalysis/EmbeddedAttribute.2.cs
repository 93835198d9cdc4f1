/*
 * Declares an internal, sealed attribute with no members in Microsoft.CodeAnalysis, with nullable
 * annotation warnings turned off for the file.
 */
#nullable disable // Disable nullability annotation warnings as they are not available in the runtime lib

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        public EmbeddedAttribute() { }
    }
}
