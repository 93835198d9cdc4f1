/*
 * Describes a node that may occur any number of times, zero included: minimum 0, no maximum,
 * repeating and variable. Only the getters are overridden, so values assigned through the
 * inherited setters are not what these properties report.
 */
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata {

    /// <summary>
    /// Unbounded multiplicity - 0 or more occurrences permitted.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    internal class MultiplicityUnbounded : Multiplicity {

        ///<inheritdoc/>
        public override int Minimum {
            get { return 0; }
        }

        ///<inheritdoc/>
        public override int Maximum {
            // Returns the UNLIMITED value of -1, so callers must check HasMaximum first; comparing
            // a count against -1 would reject every count.
            get { return UNLIMITED; }
        }

        ///<inheritdoc/>
        public override bool HasMaximum {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsRepeating {
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsSingle {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsSingleRequired {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsSingleOptional {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsFixed {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsVariable {
            // Being variable makes the record reader hand every remaining field to this node, so
            // no fields are left for the nodes after it.
            get { return true; }
        }
    }
}
