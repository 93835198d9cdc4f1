namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Polyfill implementation of the <see cref="Microsoft.CodeAnalysis.EmbeddedAttribute" /> type.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
