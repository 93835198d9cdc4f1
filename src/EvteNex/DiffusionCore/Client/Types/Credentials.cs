using System;
using System.Linq;
using System.Text;

namespace EvteNex.DiffusionCore.Client.Types
{
    /// <summary>
    /// Immutable <see cref="ICredentials"/>: a type and the bytes of that type.
    /// </summary>
    internal sealed class Credentials : ICredentials
    {
        /// <summary>
        /// The shared credentials of type <see cref="CredentialsType.NONE"/>, with no bytes.
        /// </summary>
        public static readonly Credentials NO_CREDENTIALS = new Credentials(CredentialsType.NONE, new byte[0]);

        /// <summary>
        /// Held as a private copy, so neither the caller's array nor one returned by ToBytes can
        /// change these credentials.
        /// </summary>
        private readonly byte[] data;

        /// <summary>
        /// Creates password credentials holding the UTF-8 encoding of the password.
        /// </summary>
        /// <param name="password">the password.</param>
        /// <returns>credentials of type <see cref="CredentialsType.PLAIN_PASSWORD"/>.</returns>
        /// <exception cref="ArgumentNullException">if <paramref name="password"/> is null, from the
        /// encoder.</exception>
        public static Credentials CreatePasswordCredentials(string password)
        {
            return new Credentials(CredentialsType.PLAIN_PASSWORD, Encoding.UTF8.GetBytes(password));
        }

        /// <summary>
        /// Creates credentials of the given type from a copy of the given bytes.
        /// </summary>
        /// <param name="type">the credentials type.</param>
        /// <param name="data">the credentials bytes.</param>
        /// <exception cref="ArgumentNullException">if <paramref name="data"/> is null.</exception>
        public Credentials(CredentialsType type, byte[] data)
        {
            Type = type;
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            this.data = (byte[])data.Clone();
        }

        /// <inheritdoc/>
        public CredentialsType Type { get; }

        /// <inheritdoc/>
        public byte[] ToBytes()
        {
            return (byte[])data.Clone();
        }

        /// <summary>
        /// Combines the type with every byte, in order, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Type.GetHashCode(), HashCode.GetValueHashCode(data));
        }

        /// <summary>
        /// Credentials are equal when they have the same type and the same bytes.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is Credentials other && Type.Equals(other.Type) && data.SequenceEqual(other.data);
        }
    }
}
