/*
 * Serializes the registration parameters of an authentication handler by extending the shared
 * control-registration format. The base writes the common fields, then this class appends the
 * handler name and the requested detail set, and reading mirrors that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Client.Details;
using EvteNex.ClientInterface.ControlCommon.Registration;
using EvteNex.ClientInterface.Services;
using EvteNex.ClientInterface.Support.Details.Impl;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.Authentication {
    /// <summary>
    /// A <see cref="ISerializer{TValue}"/> to read and write
    /// <see cref="AuthenticationControlRegistrationParameters"/> objects.
    /// </summary>
    [Obsolete("INTERNAL: Will be removed in a future release.")]
    internal sealed class AuthenticationControlRegistrationParametersSerializer
        : AbstractControlRegistrationParametersSerializer<AuthenticationControlRegistrationParameters> {

        /// <summary>
        /// One detail-set serializer is created per instance and shared by writes and reads.
        /// </summary>
        private readonly DetailTypeSetSerializer detailTypeSetSerializer = new DetailTypeSetSerializer();

        public override void Write(Stream output, AuthenticationControlRegistrationParameters value) {
            base.Write(output, value);

            // Must come after base.Write and before the detail set, because CompleteRead reads the
            // name first, once the base has consumed its own fields.
            EncodedDataCodec.WriteString(output, value.HandlerName);
            detailTypeSetSerializer.Write(output, value.RequestedDetails);
        }

        protected override AuthenticationControlRegistrationParameters CompleteRead(
                Stream input, IServiceDefinition definition,
                string controlGroup) {

            string handlerName = EncodedDataCodec.ReadString(input);
            IReadOnlyCollection<DetailType> requestedDetails = detailTypeSetSerializer.Read(input);
            return new AuthenticationControlRegistrationParameters(definition, controlGroup, handlerName, requestedDetails);
        }
    }
}
