/*
 * Builds sleeping flow controls from a pressure calculator and any number of flow measurements.
 * The builder never changes after construction. With copies the current array into one a slot
 * longer, appends the measurement and returns a new builder, so one holding [a] yields one holding
 * [a, b] while keeping [a]. Build wraps the measurements, possibly none, in a composite.
 */
using System;

namespace EvteNex.ClientInterface.FlowControl
{
    internal sealed class SleepingFlowControlBuilder : IFlowControlBuilder
    {
        private readonly int sleepTime;

        private readonly IPressureCalculator calculator;

        private readonly IFlowMeasurement[] measurements;

        public SleepingFlowControlBuilder(IPressureCalculator calculator)
            : this(DEFAULT_SLEEP_TIME_MS, calculator, new IFlowMeasurement[0])
        {
        }

        private SleepingFlowControlBuilder(int sleepTime, IPressureCalculator calculator, IFlowMeasurement[] measurements)
        {
            this.sleepTime = sleepTime;
            this.calculator = calculator;
            this.measurements = measurements;
        }

        public IFlowControlBuilder With(IFlowMeasurement measurement)
        {
            if (measurement == null)
            {
                throw new ArgumentNullException("measurement");
            }
            IFlowMeasurement[] newMeasurements = new IFlowMeasurement[measurements.Length + 1];
            Array.Copy(measurements, newMeasurements, measurements.Length);
            newMeasurements[measurements.Length] = measurement;

            return new SleepingFlowControlBuilder(sleepTime, calculator, newMeasurements);
        }

        public IFlowControl Build()
        {
            return new SleepingFlowControl(
                DEFAULT_LOGGING_INTERVAL_MS, sleepTime, calculator, new CompositeFlowMeasurement(measurements));
        }

        /// <summary>
        /// Static field initializers run before these fields are first read, so the public
        /// constructor can pass this default even though it is declared below it.
        /// </summary>
        private static readonly int DEFAULT_SLEEP_TIME_MS = 10;
        private static readonly int DEFAULT_LOGGING_INTERVAL_MS = 30000;
    }
}
