/*
 * Throttles callers by sleeping in proportion to a measured pressure, and periodically logs the
 * highest pressure that caused a sleep. Apply samples pressure from the measurement and calculator
 * only every few calls, shrinking that window as pressure rises, then sleeps pressure times
 * SleepTime milliseconds. The peak is shared under a lock with a timer started by BeginLogging,
 * which reads and resets it each interval until EndLogging or Dispose stops it.
 */
using System;
using NLog;
namespace EvteNex.ClientInterface.FlowControl {
    internal sealed class SleepingFlowControl : IFlowControl, IDisposable {
        private const string PRESSURE_MESSAGE = "Flow control pressure {0}%.";
        private const string OFF_MESSAGE = "Flow control is OFF.";
        private const string DEBUG_ON_MESSAGE = "Starting flow control timer.";
        private const string DEBUG_OFF_MESSAGE = "Stopping flow control timer.";

        private const double MAXIMUM_CALCULATION_WINDOW_RATIO = 0.1;
        private const double CALCULATION_WINDOW_RESET_PRESSURE_THRESHOLD = 0.8;

        private static readonly Logger LOG = LogManager.GetCurrentClassLogger();
        public int LoggingInterval { get; private set; }
        public int SleepTime { get; private set; }
        public IPressureCalculator Calculator { get; private set; }
        public IFlowMeasurement Measurement { get; private set; }  

        private double peakPressure = 0;
        private bool isDone = true;
        private readonly object locker = new object();
        private System.Threading.Timer timer;

        private long callCounter = 0;
        private int lastSleepTime = 0;
        private int pressureCalculationWindow;
        private int maximumQueueSize;

        public SleepingFlowControl(int loggingInterval, int sleepTime, IPressureCalculator calculator, IFlowMeasurement measurement) {
            this.LoggingInterval = loggingInterval;
            this.Measurement = measurement;
            this.SleepTime = sleepTime;
            this.Calculator = calculator;

            this.maximumQueueSize = measurement.GetMaximum();
            this.pressureCalculationWindow = GetWindowSize(MAXIMUM_CALCULATION_WINDOW_RATIO);
        }

        ~SleepingFlowControl() {
            this.Dispose();
        }

        /// <summary>
        /// Takes a fraction of the measurement's maximum, clamped to 1..maximum; a maximum of 250
        /// at ratio 0.1 gives 25, while a maximum of 3 rounds to 0 and is raised to 1.
        /// </summary>
        private int GetWindowSize(double ratio) {
          return Math.Max(1, Math.Min(this.maximumQueueSize, (int) Math.Round(this.maximumQueueSize * ratio)));      
        }

        public void Apply() {
            callCounter++;
            // The modulo relies on the window never being zero, which both GetWindowSize and the
            // Math.Max below guarantee.
            if (callCounter % pressureCalculationWindow != 0 && lastSleepTime == 0) { // always calculate at the end of a sleep to make sure it ended
                return;
            }

            double pressure = Measurement.ToPressure(Calculator);

            //adjust the calculation window
            if (pressure == 0 ) {
                this.pressureCalculationWindow = GetWindowSize(MAXIMUM_CALCULATION_WINDOW_RATIO);
            } else if (pressure >= CALCULATION_WINDOW_RESET_PRESSURE_THRESHOLD ) {
                this.pressureCalculationWindow = 1; //always check if pressure is above the threshold
            } else {                                //the heavier the pressure, the more often the calculation window is done
                // With pressure 0.4 and a base window of 25, round(0.6 * 25) gives a window of 15
                // calls.
                this.pressureCalculationWindow = (int)Math.Max(Math.Round((1 - pressure) * GetWindowSize(MAXIMUM_CALCULATION_WINDOW_RATIO)), 1);
            }

            // The cast truncates, so pressure 0.5 with SleepTime 1000 sleeps 500 ms, and any
            // pressure below 1/SleepTime yields 0 and no sleep.
            lastSleepTime = (int)(pressure * SleepTime);
            if (lastSleepTime > 0) {
                lock (locker) {
                    // Only pressures that actually caused a sleep reach the peak that Tick
                    // reports.
                    peakPressure = Math.Max(peakPressure, pressure);
                }
                System.Threading.Thread.Sleep(lastSleepTime);
            }
        }

        public void BeginLogging() {
            lock (locker) {
                if (timer == null) {
                    LOG.Debug(DEBUG_ON_MESSAGE);
                    // A due time of 0 fires Tick at once, then every LoggingInterval ms; the null
                    // check under the lock keeps repeated calls to a single timer.
                    timer = new System.Threading.Timer(new System.Threading.TimerCallback(Tick), null, 0, LoggingInterval);
                }
            }
        }

        public void EndLogging() {
            lock (locker) {
                if (timer != null) {
                    LOG.Debug(DEBUG_OFF_MESSAGE);
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        public void Dispose() {
            EndLogging();
            // The finalizer also calls Dispose, so suppressing finalization avoids a second run.
            GC.SuppressFinalize(this);
        }

        private void Tick(object data) {
            double pressure = 0;
            lock (locker) {
                // Reset under the same lock so each tick reports only the peak since the previous
                // tick, as a percentage.
                pressure = peakPressure * 100;
                peakPressure = 0;
            }
            if (pressure > 0) {
                this.isDone = false;
                // Up to 50% logs as info, anything higher as a warning.
                LOG.Log(pressure <= 50 ? LogLevel.Info : LogLevel.Warn, PRESSURE_MESSAGE, pressure);
            } else {
                // isDone starts true, so the off message is logged once after pressure ends and
                // never before any pressure was seen.
                if (!this.isDone) {
                    this.isDone = true;
                    LOG.Info(OFF_MESSAGE);
                }
            }
        }
    }
}
