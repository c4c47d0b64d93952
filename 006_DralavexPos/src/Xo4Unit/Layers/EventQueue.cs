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
        Queue queue = Queue.Synchronized(new Queue());
        Thread t;
        AutoResetEvent evt = new AutoResetEvent(false);
        bool eventEnabled;
        public bool EventEnabled { get { return eventEnabled; } set { eventEnabled = value; } }
        public EventQueue()
        {
            // The worker copies the creator's cultures so that handlers format text the same way
            // the creator does.
            t = new Thread(this.WorkerThread);
            t.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            t.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            // The worker does not keep the process alive.
            t.IsBackground = true;
            t.Start();
        }

        public event EventHandler ElementInsertedEvent;
        void WorkerThread()
        {
            while (true)
            {
                // AutoResetEvent folds several Set calls made before a wake-up into one, so the
                // event is raised once for each object still queued; each handler dequeues one.
                evt.WaitOne();
                if (ElementInsertedEvent != null)
                {
                    // With EventEnabled false, signals are consumed without any event being
                    // raised.
                    while (eventEnabled && queue.Count > 0)
                    {
                        ElementInsertedEvent(this, new EventArgs());
                    }
                }
            }
        }
        object lastEnqueued;
        /// <summary>
        /// Takes the oldest queued object; with none queued, the latest enqueued is returned again.
        /// </summary>
        public object Dequeue()
        {
            lock (queue.SyncRoot)
            {
                return queue.Count > 0 ? queue.Dequeue() : lastEnqueued;
            }
        }
        public void Clear()
        {
            queue.Clear();
        }
        public void Enqueue(object obj)
        {
            lock (queue.SyncRoot)
            {
                // With events off nobody takes the objects in turn, so only the latest is kept.
                if (!eventEnabled)
                    queue.Clear();
                queue.Enqueue(obj);
                lastEnqueued = obj;
            }
            evt.Set();
        }
    }
}
