using System;
using System.Threading;
using System.Collections;

namespace Dralavex.Pos.Xo4Unit.Layers
{
    /// <summary>
    /// Hands objects from the producer to a worker thread that raises ElementInsertedEvent for each
    /// one.
    /// </summary>
    public class EventQueue
    {
        Queue queue = new Queue();
        Thread t;
        AutoResetEvent evt = new AutoResetEvent(false);
        bool eventEnabled;
        public bool EventEnabled { get { return eventEnabled; } set { eventEnabled = value; } }
        public EventQueue()
        {
            // The worker copies the creator's cultures so that handlers format text the same way
            // the creator does.
            t = new Thread(this.thread);
            t.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            t.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            t.Start();
        }

        public event EventHandler ElementInsertedEvent;
        void thread()
        {
            while (true)
            {
                // AutoResetEvent folds several Set calls made before a wake-up into a single
                // event.
                evt.WaitOne();
                if (ElementInsertedEvent != null)
                {
                    // With EventEnabled false, signals are consumed without any event being
                    // raised.
                    if (eventEnabled)
                    {
                        ElementInsertedEvent(this, new EventArgs());
                    }
                }
            }
        }
        object obj;
        public object Dequeue()
        {
            return obj;
        }
        public void Clear()
        {
            queue.Clear();
        }
        public void Enqueue(object obj)
        {
            // Only the latest object is kept, and Dequeue returns it until the next Enqueue.
            this.obj = obj;
            evt.Set();
            // The 20 ms pause gives the worker time to fetch this object before a following
            // Enqueue overwrites it.
            Thread.Sleep(20);
        }
    }
}
