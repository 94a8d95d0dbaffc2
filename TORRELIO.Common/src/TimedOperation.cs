using System;
using System.Diagnostics;
using System.Threading;

namespace TORRELIO.Common
{
	/// <summary>
    /// Provides a stopwatch to track timed operations (such as reads, writes or function executions)
    /// with optional timeout events.
    /// </summary>
    public class TimedOperation : IDisposable
    {
        private readonly Stopwatch durationTimer;
        private Timer timeoutTimer;
        private bool isDisposed = false;

        /// <summary>
        /// Number of times the TrackedOperation has been run.
        /// </summary>
        public UInt64 Count { get; private set; }

        /// <summary>
        /// The number of milliseconds to wait before signaling a timeout.
        /// </summary>
        public Int32 Timeout { get; private set; }
        
        /// <summary>
        /// Whether or not the tracked operation has timed out and not been reset yet.
        /// </summary>
        public Boolean TimedOut { get; private set; }

        /// <summary>
        /// Whether or not this TrackedOperation is still tracking an operation.
        /// </summary>
        public Boolean IsRunning { get { return durationTimer.IsRunning; } }

        /// <summary>
        /// The numer of milliseconds elapsed since the tracked operation was running.
        /// </summary>
        public Int64 ElapsedMilliseconds { get { return durationTimer.ElapsedMilliseconds; } }

        /// <summary>
        /// Create a new TrackedOperation which is intended to track the duration
        /// of a long running read or write operation.
        /// </summary>
        /// <param name="timeout">The number of milliseconds to wait before signaling a timeout. If less than or equal to zero, a Timeout event will never be signaled.</param>
        public TimedOperation(Int32 timeout = 0)
        {
            // A Timeout of zero or less means Start never creates a timer.
            Count = 0UL;
            Timeout = timeout;
            durationTimer = new Stopwatch();
            timeoutTimer = null;
        }

        ~TimedOperation()
        {
            Dispose(false);
        }

        /// <summary>
        /// Cleans up timing variables.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path skips the timer, since it is a managed object that may already have
        /// been finalized. Repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (isDisposed) { return; }

            if (disposing)
            {
                if (timeoutTimer != null)
                {
                    timeoutTimer.Dispose();
                }
            }
            isDisposed = true;
        }

        /// <summary>
        /// Begin tracking the duration of a tracked operation. Duration stopwatch
        /// begins as does Timeout timer (if Timeout > 0). Nothing happens if the stopwatch
        /// is already running.
        /// </summary>
        public void Start()
        {
            if (isDisposed) { throw new ObjectDisposedException(GetType().FullName); }

            // A second Start while running is ignored, so no second timer is created.
            if (!durationTimer.IsRunning)
            {
                TimedOut = false;
                // Stopwatch.Start resumes from the time kept since the last Reset, so durations
                // add up across Start/Stop pairs.
                durationTimer.Start();

                // Init Timeout timer if user has indicated a timeout value greater than zero.
                if (Timeout > 0)
                {
                    // The timer is one-shot: it is due after Timeout ms with an Infinite period.
                    // The callback runs on a thread-pool thread, so event handlers run there too.
                    timeoutTimer = new Timer((stateInfo) =>
                    {
                        // This is set before the event is raised, so handlers already see TimedOut
                        // as true.
                        TimedOut = true;

                        // Event was signaled, so it fired before stop. Forward event.
                        OperationTimedOutEventArgs e = new OperationTimedOutEventArgs(this.Timeout);
                        this.OnOperationTimedOut(e);
                        timeoutTimer.Dispose();
                    }, null, Timeout, System.Threading.Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Stop tracking the duration of a tracked operation. Duration stopwatch stops
        /// and Timeout timer (if Timeout > 0) is disposed.
        /// </summary>
        public void Stop()
        {
            if (durationTimer.IsRunning)
            {
                // Only completed runs are counted; Stop on an idle operation leaves Count
                // unchanged.
                Count++;
                durationTimer.Stop();
            }

            // Disposing the timer cancels a pending timeout. TimedOut keeps its value until Reset
            // or the next Start.
            if (timeoutTimer != null)
            {
                timeoutTimer.Dispose();
            }
        }

        /// <summary>
        /// Stop tracking operation and reset all variables.
        /// </summary>
        public void Reset()
        {
            Stop();
            durationTimer.Reset();
            TimedOut = false;
        }

        /// <summary>
        /// Cancel any pending timeout, reset timers, and restart.
        /// </summary>
        public void Restart()
        {
            // Reset comes first so the stopwatch restarts at zero and Start is not ignored as
            // already running.
            Reset();
            Start();
        }

        /// <summary>
        /// Occurs when the tracked operation times out.
        /// </summary>
        public event EventHandler<OperationTimedOutEventArgs> OperationTimedOut;

        /// <summary>
        /// Raises the <see cref="OperationTimedOut"/> event.
        /// </summary>
        /// <param name="e">An <see cref="OperationTimedOutEventArgs"/> that contains the event data.</param>
        protected virtual void OnOperationTimedOut(OperationTimedOutEventArgs e)
        {
            // Copying the delegate first means handlers removed on another thread cannot make it
            // null between the check and the call.
            EventHandler<OperationTimedOutEventArgs> newEvent = Volatile.Read(ref OperationTimedOut);
            if (newEvent != null)
            {
                newEvent(this, e);
            }
        }

        /// <summary>
        /// Provides data for the <see cref="TimedOperation.OperationTimedOut"/> event.
        /// </summary>
        public class OperationTimedOutEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the timeout in milliseconds measured since the timer was commenced.
            /// </summary>
            public Int32 Timeout { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="OperationTimedOutEventArgs"/> class.
            /// </summary>
            /// <param name="timeout">The timeout.</param>
            public OperationTimedOutEventArgs(Int32 timeout)
            {
                Timeout = timeout;
            }
        }
    }
}
