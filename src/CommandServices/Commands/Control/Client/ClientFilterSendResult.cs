using System;
using System.Collections.Generic;
using System.Linq;

using EvteNex.ClientInterface.Client.Types;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// The response to a <see cref="ClientFilterSendRequest"/>.
    /// </summary>
    class ClientFilterSendResult
    {
        /// <summary>
        /// The number of sessions where content was sent successfully.
        /// </summary>
        public int NumberSent { get; private set; }

        /// <summary>
        /// The errors encountered whilst sending content.
        /// </summary>
        /// <remarks>Note that some of these errors may have been encountered transiently, and a retry might succeed.</remarks>
        public List<IErrorReport> Errors { get; private set; }

        /// <summary>
        /// Are there any errors, or was it a complete success.
        /// </summary>
        public bool HasErrors => Errors.Count > 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numberSent">The number of sessions where content was sent successfully.</param>
        public ClientFilterSendResult(int numberSent) : this(numberSent, new List<IErrorReport>())
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="errors">The errors for failed sends.</param>
        /// <exception cref="ArgumentException">Error list cannot be empty if errors are specified.</exception>
        public ClientFilterSendResult(List<IErrorReport> errors) : this(0, errors)
        {
            // An error-only result must carry at least one error, or HasErrors would report
            // success with nothing sent.
            if (errors.Count == 0)
            {
                throw new ArgumentException("The error list cannot be empty on error result.", nameof(errors));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numberSent">The number of sessions where content was sent successfully.</param>
        /// <param name="errors">The errors for failed sends.</param>
        public ClientFilterSendResult(int numberSent, List<IErrorReport> errors)
        {
            // A null list is rejected, so HasErrors and Equals can rely on Errors being present.
            NumberSent = numberSent;
            Errors = errors ?? throw new ArgumentNullException(nameof(errors));
        }

        /// <see cref="object.Equals"/>
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (!(obj is ClientFilterSendResult result)) return false;
            // The errors are compared in order, so the same errors in a different order are not
            // equal.
            return NumberSent == result.NumberSent
                   && Errors.SequenceEqual(result.Errors);
        }

        /// <see cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            // The list is hashed by its values, matching the element-wise comparison in Equals.
            return HashCode.Combine(
                NumberSent.GetHashCode(),
                HashCode.GetValueHashCode(Errors));
        }

        /// <see cref="object.ToString"/>
        public override String ToString()
        {
            return $"{GetType().Name}[{NumberSent}, {StringUtils.ToElementString(Errors.ToArray())}]";
        }
    }
}
