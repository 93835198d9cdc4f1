/*
 * Describes a node that must not occur: minimum and maximum are both 0, the maximum counts as set,
 * and the count is fixed rather than variable. Each property overrides only the getter, so values
 * assigned through the inherited setters are stored but never returned.
 */
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata {

    /// <summary>
    /// No multiplicity - never required.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE " +
              "Topics, both of which are deprecated in this release. All metadata " +
              "handling will be removed in a future release.", false)]
    internal class MultiplicityNone : Multiplicity {

        ///<inheritdoc/>
        public override int Minimum {
            // With a minimum of 0, the record reader adds nothing to its required-field count for
            // this node.
            get { return 0; }
        }

        ///<inheritdoc/>
        public override int Maximum {
            get { return 0; }
        }

        ///<inheritdoc/>
        public override bool HasMaximum {
            // True because the bound of 0 is a real limit, unlike the UNLIMITED value of the
            // unbounded case.
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsRepeating {
            get { return false; }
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
            get { return true; }
        }

        ///<inheritdoc/>
        public override bool IsVariable {
            get { return false; }
        }
    }
}
