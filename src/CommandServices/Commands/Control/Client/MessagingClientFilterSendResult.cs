using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Utilities;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Result from a send operation.
    /// </summary>
    internal sealed class MessagingClientFilterSendResult
    {
        /// <summary>
        /// How many messages were valid during sending.
        /// </summary>
        public int NumberSent { get; }

        /// <summary>
        /// Errors encountered during sending.
        /// </summary>
        public List<IErrorReport> Errors { get; }

        /// <summary>
        /// Whether this message holds errors. 
        /// </summary>
        public bool HasErrors => Errors.Count > 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientFilterSendResult" /> class.
        /// </summary>
        /// <param name="numberSent">How many messages were valid during sending.</param>
        public MessagingClientFilterSendResult(int numberSent)
        {
            // A success result carries a count and an empty error list, so HasErrors is false.
            NumberSent = numberSent;
            Errors = new List<IErrorReport>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagingClientFilterSendResult" /> class.
        ///
        /// Creates a result holding one or more errors caused during sending.
        /// </summary>
        public MessagingClientFilterSendResult(List<IErrorReport> errors)
        {
            // A failure result must hold at least one error. Otherwise HasErrors would be false
            // and the result would serialize as a success. NumberSent stays 0.
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
            if (errors.Count == 0)
            {
                throw new ArgumentException("Empty error list is not allowed in failure result.");
            }
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(NumberSent.GetHashCode(), HashCode.GetValueHashCode(Errors));
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // Errors are compared in order, so the same reports in a different order are not
            // equal.
            return obj is MessagingClientFilterSendResult other
                   && Errors.SequenceEqual(other.Errors)
                   && NumberSent == other.NumberSent;
        }

        public override string ToString()
        {
            return $"{nameof(MessagingClientFilterSendResult)}[{NumberSent}, {StringUtils.ToElementString(Errors)}]";
        }
    }
}
