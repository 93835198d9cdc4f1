/*
 * Serializes a script result as its collection of error reports and nothing else, handing each
 * report to the ErrorReportSerializer that the constructor requires to be non-null. Write and
 * ReadUnchecked both use the base-class collection helpers with that same serializer, so the two
 * sides agree on the element format.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Security
{
    /// <summary>
    /// A <see cref="ISerializer{T}"/> for <see cref="SecurityCommandScriptResult"/>.
    /// </summary>
    internal sealed class SecurityCommandScriptResultSerializer : AbstractSerializer<SecurityCommandScriptResult>
    {
        private readonly ErrorReportSerializer errorReportSerializer;

        public SecurityCommandScriptResultSerializer(ErrorReportSerializer errorReportSerializer)
        {
            this.errorReportSerializer = errorReportSerializer ?? throw new ArgumentNullException(nameof(errorReportSerializer));
        }

        public override void Write(Stream output, SecurityCommandScriptResult value)
        {
            WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
        }

        protected override SecurityCommandScriptResult ReadUnchecked(Stream input)
        {
            return new SecurityCommandScriptResult(ReadCollection(input, errorReportSerializer));
        }
    }
}
