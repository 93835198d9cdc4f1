/*
 * Describes a node that must occur exactly once: minimum and maximum are both 1, it is fixed, and
 * it does not repeat. Only the getters are overridden, so values assigned through the inherited
 * setters are never what these properties report.
 */
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata {

    /// <summary>
    /// Single mulitplicity - always required.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    internal class MultiplicitySingle : Multiplicity {

        ///<inheritdoc/>
        public override int Minimum {
            // The record reader adds this 1 to its running required-field count, so a record with
            // too few fields is rejected before this field is read.
            get { return 1; }
        }

        ///<inheritdoc/>
        public override int Maximum {
            get { return 1; }
        }

        ///<inheritdoc/>
        public override bool HasMaximum {
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsRepeating {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsSingle {
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsSingleRequired {
            // Required rather than optional follows from the minimum of 1.
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsSingleOptional {
            get { return false; }
        }

        ///<inheritdoc/>
        public override bool IsFixed {
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsVariable {
            get { return false; }
        }
    }
}
