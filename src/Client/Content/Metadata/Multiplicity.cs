using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata
{

    /// <summary>
    /// Metadata multiplicity.
    /// </summary>
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, " +
              "both of which are deprecated in this release. All metadata handling will be " +
              "removed in a future release.", false)]
    public class Multiplicity : IMNodeMultiplicity
    {
        /// <summary>
        /// No multiplicity.
        /// </summary>
        public static Multiplicity NONE = new MultiplicityNone();

        /// <summary>
        /// Unbounded multiplcity.
        /// </summary>
        public static Multiplicity UNBOUNDED = new MultiplicityUnbounded();

        /// <summary>
        /// Single multiplicity.
        /// </summary>
        public static Multiplicity SINGLE = new MultiplicitySingle();

        /// <summary>
        /// Unlimited value.
        /// </summary>
        public static int UNLIMITED = -1;

        ///<inheritdoc/>
        public virtual int Minimum { get; set; }

        ///<inheritdoc/>
        public virtual int Maximum { get; set; }

        ///<inheritdoc/>
        public virtual bool HasMaximum { get; set; }

        ///<inheritdoc/>
        public virtual bool IsRepeating { get; set; }

        ///<inheritdoc/>
        public virtual bool IsSingle { get; set; }

        ///<inheritdoc/>
        public virtual bool IsSingleRequired { get; set; }

        ///<inheritdoc/>
        public virtual bool IsSingleOptional { get; set; }

        ///<inheritdoc/>
        public virtual bool IsFixed { get; set; }

        ///<inheritdoc/>
        public virtual bool IsVariable { get; set; }
    }
}
