/*
 * Holds the outcome of a filter-based client operation, made up of the count of clients selected
 * and the error reports raised, and carries it over the wire. The serializer writes the count as
 * an Int32 and then the errors through the injected ErrorReportSerializer, and reads them back in
 * that order into a read-only list. Equality compares the count and then the errors in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;
using EvteNex.DiffusionCore.Serialization;
using EvteNex.DiffusionCore.Serialization.Encoding;

namespace EvteNex.ClientInterface.CommandServices.Commands.Control.Client
{
    /// <summary>
    /// Holds the result of setting client conflation filter or closing clients.
    /// </summary>
    internal sealed class SetClientQueueConflationFilterResult
    {
        /// <summary>
        /// The number of clients affected.
        /// </summary>
        public int Selected { get; }
        
        /// <summary>
        /// Any errors detected.
        /// </summary>
        /// <returns>a collection of <code>IErrorReport</code>s</returns>
        public IReadOnlyList<IErrorReport> Errors { get; }
        
        public SetClientQueueConflationFilterResult(int selected, IReadOnlyList<IErrorReport> errors)
        {
            Selected = selected;
            // Errors may be empty but not null; passing null throws ArgumentNullException.
            Errors = errors ?? throw new ArgumentNullException("errors");
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if ( this == obj )
            {
                return true;
            }

            var other = obj as SetClientQueueConflationFilterResult;

            // The comparison is order-sensitive, so the same errors in a different order are not
            // equal.
            return other != null && Selected == other.Selected &&
                   Errors.SequenceEqual(other.Errors);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(new int[]
                {Selected.GetHashCode(), EvteNex.HashCode.GetValueHashCode(Errors)});
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example, 3 clients and no errors gives "Selected=3, Errors=[]"; each error
            // appears through its own ToString.
            return String.Format("Selected={0}, Errors=[{1}]", Selected, string.Join(", ", Errors));
        }
    }

    /// <summary>
    /// <code>ISerializer</code> for <code>SetClientQueueConflationFilterResult</code>.
    /// </summary>
    /// 
    /// <since>5.5</since>
    internal sealed class SetClientQueueConflationFilterResultSerializer : AbstractSerializer<SetClientQueueConflationFilterResult>
    {
        /// <summary>
        /// Used for each error report in both directions.
        /// </summary>
        private readonly ErrorReportSerializer errorReportSerializer;

        /// <summary>
        /// Constructs the serialiser.
        /// </summary>
        /// <param name="errorReportSerializer">Deserialiser for individual error reports.</param>
        public SetClientQueueConflationFilterResultSerializer(ErrorReportSerializer errorReportSerializer)
        {
            this.errorReportSerializer = errorReportSerializer;
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        public override void Write(Stream output, SetClientQueueConflationFilterResult value)
        {
            EncodedDataCodec.WriteInt32(output, value.Selected);
            // The errors are written after the count, so the reader takes the Int32 first.
            WriteReadonlyCollection(output, errorReportSerializer, value.Errors);
        }

        /// <summary>
        /// {@inheritDoc}
        /// </summary>
        protected override SetClientQueueConflationFilterResult ReadUnchecked(Stream input)
        {
            var selected = EncodedDataCodec.ReadInt32(input);
            // AsReadOnly wraps the newly read list so callers cannot add or remove errors through
            // Errors.
            var errors = ReadList(input, errorReportSerializer).AsReadOnly();

            return new SetClientQueueConflationFilterResult(selected, errors);
        }
    }
}
