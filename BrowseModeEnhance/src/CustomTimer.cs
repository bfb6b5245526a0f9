using System;
using System.Collections.Generic;
using System.Threading;

namespace BrowseModeEnhance
{
    /// <summary>
    /// The CustomTimer class can do:
    ///   1. The timer can self periodic execute the work.
    ///   2. We can add method into the timer. 
    ///   3. The external can modify the behavior via the method set.
    /// </summary>
    public class CustomTimer
    {
        /// <summary>
        /// Created only by Start and released by Stop, so a null value means no callbacks are
        /// scheduled.
        /// </summary>
        private System.Threading.Timer timer;

        /// <summary>
        /// The delegate method which will be executed when triger the event.
        /// </summary>
        private Action action;

        /// <summary>
        /// We wrapper the TimerAction event to simply the framework call.
        /// So that, you don't need to code C# .NET style code.
        /// </summary>
        public event Action timerAction
        {
            // Lock-free add: if another thread changes action between the read and the exchange,
            // CompareExchange returns a different delegate and the loop retries with the fresh
            // value.
            add
            {
                Action wasHandler;
                Action setToHandler;
                do
                {
                    wasHandler = action;
                    setToHandler = (Action)Delegate.Combine(wasHandler, value);
                }
                while (Interlocked.CompareExchange<Action>(ref this.action, setToHandler, wasHandler) != wasHandler);
            }
            // Same retry loop as add. Removing a handler that was never added leaves action
            // unchanged.
            remove
            {
                Action wasHandler;
                Action setToHandler;
                do
                {
                    wasHandler = action;
                    setToHandler = (Action)Delegate.Remove(wasHandler, value);
                }
                while (Interlocked.CompareExchange<Action>(ref this.action, setToHandler, wasHandler) != wasHandler);
            }
        }

        public bool IsRunning { get; set; }
        private int startTime = -1;
        /// <summary>
        /// A period of -1 equals Timeout.Infinite, so the timer fires once after startTime and then
        /// stops. A startTime of -1 means it never fires.
        /// </summary>
        private int periodTime = -1;

        /// <summary>
        /// Constructor for the CustomTimer instance
        /// </summary>
        /// <param name="_startTime">the delay time, unit millisecond, that the periodic process will be start. </param>
        /// <param name="_periodTime">the time interval between periodic process. -1: the timerAction event is called only once.</param>
        /// <param name="_action">the delegate action you want to run.</param>
        public CustomTimer(int _startTime, int _periodTime, Action _action)
        {
            startTime = _startTime;
            periodTime = _periodTime;
            action = _action;
        }

        ~CustomTimer()
        {
            this.Stop();
            this.action = null;
        }
        public void Start()
        {
            this.timer = new System.Threading.Timer(new TimerCallback(timer_tick), null, startTime, periodTime);
            IsRunning = true;
        }

        public void Stop()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
            IsRunning = false;
        }

        /// <summary>
        /// Stop runs first so the old timer is disposed before a new one restarts the delay from
        /// zero.
        /// </summary>
        public void Reset()
        {
            this.Stop();
            this.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the thread that called Start.
        /// </summary>
        private void timer_tick(object State)
        {
            action();
        }

    }
}
