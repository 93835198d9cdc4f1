/*
 * Builder for custom string fields that requires a non-empty handler class name from construction
 * onward and passes it to MCustomString on Build.
 */
using System;

namespace EvteNex.ClientInterface.Client.Content.Metadata.Record
{
    [Obsolete("Since 6.0. Metadata is associated only with RECORD or SINGLE_VALUE Topics, both of which are deprecated in this release. All metadata handling will be removed in a future release.")]
    internal class MCustomStringBuilder : MStringAbstractStringBuilder<IMCustomString, IMCustomStringBuilder>, IMCustomStringBuilder
    {
        public string Handler { get; private set; }

        public MCustomStringBuilder(string name, string handlerClass) : base(name)
        {
            SetHandler(handlerClass);
        }

        /// <summary>
        /// Null and empty names both throw ArgumentException. Because the constructor also goes
        /// through here, Handler is never empty. Returns the builder for chaining.
        /// </summary>
        public IMCustomStringBuilder SetHandler(string className)
        {
            if (string.IsNullOrEmpty(className))
            {
                throw new ArgumentException("Null class name.");
            }
            Handler = className;
            return this;
        }

        public override IMCustomString Build()
        {
            return new MCustomString(this);
        }

        protected override IMCustomStringBuilder ThisBuilder()
        {
            return this;
        }
    }
}
