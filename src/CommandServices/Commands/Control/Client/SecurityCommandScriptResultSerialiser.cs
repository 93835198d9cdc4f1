using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialisation;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Implementation of <see cref="ISerialiser{T}"/> which serialises
    /// a <see cref="SecurityCommandScriptResult"/> to/from an I/O stream.
    /// </summary>
    /// <since>5.4</since>
    internal class SecurityCommandScriptResultSerialiser : AbstractSerialiser<SecurityCommandScriptResult>
    {
        /// <summary>
        /// The serialiser for the error reports.
        /// </summary>
        /// <since>5.4</since>
        private readonly ErrorReportSerialiser theErrorReportSerialiser;

        /// <summary>
        /// Constructor for an security command script result serialiser object with a provided Diffusion security service error report serialiser.
        /// </summary>
        /// <param name="errorReportSerialiser">A provided Diffusion security service error report serialiser.</param>
        public SecurityCommandScriptResultSerialiser(ErrorReportSerialiser errorReportSerialiser)
        {
            // No null check is made, so a null error report serialiser fails only when the first
            // result is written or read.
            theErrorReportSerialiser = errorReportSerialiser;
        }

        /// <inheritdoc />
        public override void Write(Stream output, SecurityCommandScriptResult value)
        {
            // The error reports are written as a collection through the shared collection helper,
            // one report at a time via the error report serialiser.
            WriteCollection(output, theErrorReportSerialiser, value.GetErrors());
        }
        
        /// <inheritdoc />
        protected override SecurityCommandScriptResult ReadUnchecked(Stream input)
        {
            // The sequence read back is copied into a List because the result type wraps a List
            // rather than an enumerable.
            return new SecurityCommandScriptResult(ReadList(input, theErrorReportSerialiser).ToList());
        }
    }
}
