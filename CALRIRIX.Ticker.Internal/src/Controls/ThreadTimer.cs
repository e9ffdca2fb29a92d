/*
 * Raises Tick from its own thread at a fixed Interval in milliseconds. Start creates a foreground
 * thread that sleeps for Interval, raises Tick and repeats while the work flag is set; Stop clears
 * the flag and waits for that thread to end. Tick handlers run on the timer thread, and their
 * exceptions are logged through the thread pool without ending the loop.
 */
using System;
using System.Threading;
using System.ComponentModel;

namespace CALRIRIX.Ticker.Internal.Controls
{
    public class ThreadTimer : Component
    {
        private Thread? _mThread;
        private uint _mInterval = 100;
        private bool _mWork;

        private readonly object m_lock = new();
        
        public ThreadTimer()
        {
            InitializeComponent();
        }

        public ThreadTimer(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public uint Interval 
        { 
            get { return _mInterval; } 
            set 
            {
                lock (m_lock)
                {
                    _mInterval = value;
                }
            } 
        }

        public event EventHandler? Tick;

        private void FireTick()
        {
            Tick?.Invoke(this, null!);
        }     
        
        public void Start()
        { 
            lock(m_lock) 
            {
                // Calling Start on a running timer does nothing.
                if (_mThread != null) return;
                
                _mThread = new Thread(new ThreadStart(DoWork));
                
                // A foreground thread keeps the process alive until Stop is called, which Dispose
                // also does.
                _mThread.IsBackground = false;
                _mWork = true;

                _mThread.Start();
            }
        }

        public void Stop()
        {
            lock(m_lock)
            {
                if (_mThread == null) return;

                _mWork = false;
                // Join waits for the current sleep and tick to finish, so Stop can block for up to
                // one interval plus a handler's running time.
                _mThread.Join();
                _mThread = null;
            }
        }

        public bool Stopped { get { return _mThread == null; } }

        void DoWork()
        {
            while(_mWork)
            {
                // Interval is read on each pass, so a change takes effect from the next sleep; the
                // first Tick comes one interval after Start.
                Thread.Sleep((int)_mInterval);

                try
                {
                    FireTick();
                }
                catch (Exception ex)
                {
                    // Logging is handed to a pool thread so the timer thread goes straight back to
                    // its loop.
                    ThreadPool.QueueUserWorkItem(b => 
                    {
                        GeneralFunctionLibrary.Logger.Logger.LogDebug("ThreadTimer tick callback threw an exception: ", ex);
                    });
                }
            }
        }

        protected override void Dispose( bool disposing )
        {
            Stop();
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container? components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
