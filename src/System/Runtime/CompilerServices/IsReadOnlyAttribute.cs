/*
 * Declares an internal, sealed attribute with no members in System.Runtime.CompilerServices.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : Attribute { }
}
