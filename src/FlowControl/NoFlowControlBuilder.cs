/*
 * A do-nothing flow-control builder: With ignores every measurement, and Build returns one shared
 * IFlowControl whose Apply and logging calls do nothing.
 */
namespace EvteNex.ClientInterface.FlowControl
{
    internal sealed class NoFlowControlBuilder : IFlowControlBuilder
    {
        public static readonly IFlowControlBuilder INSTANCE = new NoFlowControlBuilder();

        private readonly IFlowControl noFlowControl = new NoFlowControlBuilder.NoFlowControl();

        /// <summary>
        /// The constructor is private, so the static INSTANCE is the only builder.
        /// </summary>
        private NoFlowControlBuilder() { }

        public IFlowControlBuilder With(IFlowMeasurement measurement)
        {
            return this;
        }

        public IFlowControl Build()
        {
            return noFlowControl;
        }

        private class NoFlowControl : IFlowControl
        {
            public void Apply() { }
            public void BeginLogging() {}
            public void EndLogging() {}
        }
    }
}
