/*
 * Measures the time between start and end stamps that the caller sets, and raises a periodic Tick
 * event from a DispatcherTimer. StartTimer replaces any running timer, StopTimer halts it, and
 * Dispose stops it and detaches the handler.
 */
using System;
using System.Windows.Threading;

namespace ixberia.utils.stats
{
    public class TimeTracker : IDisposable
    {
        private DispatcherTimer _dispatcherTimer;
        private DateTime _startTime;
        private DateTime _endTime;
        private bool _timerStarted;

        public bool TimerStarted
        {
            get { return _timerStarted; }
        }

        public TimeSpan GetExecutionTime
        {
            get
            {
                // Uses the raw tick difference, so an EndTime earlier than StartTime gives a
                // negative span; unset stamps default to DateTime.MinValue.
                return new TimeSpan((_endTime.Ticks - _startTime.Ticks));
            }
        }

        public DateTime EndTime
        {
            set
            {
                _endTime =  value;
            }
            get
            {
                return _endTime;
            }
        }

        public DateTime StartTime
        {
            set
            {
                 _startTime = value;
            }
            get
            {
                return _startTime;
            }
        }

        public event EventHandler Tick;

        public void StartTimer(int interval)
        {
            // Stopping first halts any earlier timer before a new one is built, so this instance
            // never has two running timers raising Tick together.
            StopTimer();
            _timerStarted = true;
            _dispatcherTimer = new DispatcherTimer();
            // The interval is in whole seconds: StartTimer(5) gives a 5-second period.
            _dispatcherTimer.Interval = new TimeSpan(0,0, 0, interval);
            _dispatcherTimer.Tick += _dispatcherTimer_Tick;
            _dispatcherTimer.Start();
        }

        public void StopTimer()
        {
            if(_dispatcherTimer != null)
            {
                _timerStarted = false;
                _dispatcherTimer.Stop();
            }
        }

        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Runs on the dispatcher's thread and does nothing when no one is subscribed.
            if(Tick != null)
            {
                Tick(this,new EventArgs());
            }
        }

        public void Dispose()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Stop();
                _dispatcherTimer.Tick -= _dispatcherTimer_Tick;
            }
         }
    }
}
