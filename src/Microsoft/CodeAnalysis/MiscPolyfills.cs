using System;
using Microsoft.CodeAnalysis;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Declared locally so the compiler can mark embedded attribute types under .NET Standard 2.0.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute() { }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicating that a target type is a readonly struct.
    /// </summary>
    internal sealed class IsReadOnlyAttribute : Attribute
    {
        /// <summary>
        /// Lets the compiler emit readonly struct and in parameter metadata on this target.
        /// </summary>
        public IsReadOnlyAttribute() { }
    }

    /// <summary>
    /// Indicating that a target type is a ByRefLike type.
    /// </summary>
    internal sealed class IsByRefLikeAttribute : Attribute
    {
        /// <summary>
        /// Supports ref struct declarations on this target.
        /// </summary>
        public IsByRefLikeAttribute() { }
    }
}
