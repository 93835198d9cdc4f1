namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Polyfill implementation of the <see cref="System.Runtime.CompilerServices.IsByRefLikeAttribute" /> type.
    /// </summary>
    internal sealed class IsByRefLikeAttribute : Attribute
    {
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Polyfill implementation of the <see cref="System.Runtime.CompilerServices.IsReadOnlyAttribute" /> type.
    /// </summary>
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
