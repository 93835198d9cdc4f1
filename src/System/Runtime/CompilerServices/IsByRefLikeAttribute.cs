namespace System.Runtime.CompilerServices;

using System;

/// <summary>
/// Indicates that a struct behaves like a ref struct.
/// </summary>
/// <remarks>
/// This type does not indicate that a struct is a ref struct (use <see langword="ref struct"/> for that).
/// Rather, it signals that a type behave like a ref struct and obey its rules.
/// </remarks>
internal sealed class IsByRefLikeAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of <see cref="IsByRefLikeAttribute"/>.
    /// </summary>
    public IsByRefLikeAttribute() { }
}
