namespace EvteNex.ClientInterface.Authentication
{
    /// <summary>
    /// The decision of an authenticator. It is sent as one byte, its underlying value; a byte that
    /// is not a member is read as <see cref="DENY"/>.
    /// </summary>
    internal enum AuthenticatorResponseType : byte
    {
        /// <summary>
        /// The authenticator denied the session.
        /// </summary>
        DENY = 0,

        /// <summary>
        /// The authenticator abstained, leaving the decision to the next authenticator.
        /// </summary>
        ABSTAIN = 1,

        /// <summary>
        /// The authenticator allowed the session, with session properties.
        /// </summary>
        ALLOW = 2
    }
}
