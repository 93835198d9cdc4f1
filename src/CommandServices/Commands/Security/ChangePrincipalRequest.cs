using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.DiffusionCore;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Serialisation;
using EvteNex.DiffusionCore.Serialisation.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Security
{
    /// <summary>
    /// Request to change the principal and credentials of the session.
    /// </summary>
    internal class ChangePrincipalRequest
    {
        /// <summary>
        /// Constructs an instance of <see cref="ChangePrincipalRequest"/>
        /// </summary>
        /// <param name="principal">
        /// The principal name</param>
        /// <param name="credentials">
        /// The credentials to authenticate the session
        /// </param>
        public ChangePrincipalRequest(string principal, ICredentials credentials)
        {
            Principal = principal;
            Credentials = credentials;
        }

        /// <summary>
        /// The principal name
        /// </summary>
        public string Principal { get; private set; }

        /// <summary>
        /// The credentials to authenticate the session.
        /// </summary>
        public ICredentials Credentials { get; private set; }

        /// <see cref="object.GetHashCode()"/>
        public override int GetHashCode()
        {
            // Hash covers principal and credentials, the same pair Equals compares.
            return HashCode.Calculate<object>(HashCode.INITIAL_HASH, Principal, Credentials);
        }

        private bool
            Equals(ChangePrincipalRequest other)
        {
            // The static object.Equals tolerates a null principal or null credentials on either
            // side.
            return Equals(Principal, other.Principal) && Equals(Credentials, other.Credentials);
        }

        /// <see cref="object.Equals(object)"/>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Exact type match is required, so this cast cannot fail.
            return obj.GetType() == GetType() && Equals((ChangePrincipalRequest) obj);
        }

        /// <summary>
        /// <see cref="object.ToString()" />
        /// </summary>
        [System.ComponentModel.Localizable(false)]
        public override string ToString()
        {
            // The credentials' own text form is included in this output.
            return string.Format("{0}({1}, {2})", GetType().Name, Principal, Credentials);
        }
    }

    /// <summary>
    /// Handles serialisation of <see cref="ChangePrincipalRequest" /> instances.
    /// </summary>
    internal class ChangePrincipalRequestSerialiser : AbstractSerialiser<ChangePrincipalRequest>
    {
        /// <summary>
        /// Serialiser used to serialise and deserialise credentials instances.
        /// </summary>
        private readonly CredentialsSerialiser theCredentialsSerialiser;

        /// <summary>
        /// Construct a new instance of <see cref="ChangePrincipalRequestSerialiser" />
        /// </summary>
        /// <param name="credentialsSerialiser">
        /// Serialiser used to serialise and deserialise credentials instances.
        /// </param>
        public ChangePrincipalRequestSerialiser(CredentialsSerialiser credentialsSerialiser)
        {
            theCredentialsSerialiser = credentialsSerialiser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, ChangePrincipalRequest value)
        {
            EncodedDataCodec.WriteString(output, value.Principal);
            // Principal name precedes credentials on the wire; ReadUnchecked relies on that order.
            theCredentialsSerialiser.Write(output, value.Credentials);
        }

        /// <inheritdoc />
        protected override ChangePrincipalRequest ReadUnchecked(Stream input)
        {
            var principalName = EncodedDataCodec.ReadString(input);
            var credentials = theCredentialsSerialiser.Read(input);
            return new ChangePrincipalRequest(principalName, credentials);
        }
    }
}
