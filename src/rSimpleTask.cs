using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;

namespace Alvanix.rLib
{
    public class rSimpleTask : IDisposable
    {
        /// <summary>
        /// Lower values run first, so system work queued at 0 goes ahead of user work at 100.
        /// </summary>
        public const int SYSTEM_PRIORITY = 0;
        public const int USER_PRIORITY = 100;

        Task _task;
        /// <summary>
        /// Volatile so that the worker thread sees the stop request set by Dispose.
        /// </summary>
        volatile bool _stop;

        private static rSimpleTask _sInstance;
        public static rSimpleTask I { get { return _sInstance; } }

        public static void CreateInstance() { _sInstance = new rSimpleTask(); }
        public static void DestroyInstance() { _sInstance.Dispose(); _sInstance = null; }

        private LinkedList<TaskData> _taskList = new LinkedList<TaskData>();

        private rSimpleTask()
        {
            this._task = Task.Factory.StartNew(delegate
                {
                    // Polls every 50 ms. The node is removed only after its action runs, so the
                    // head stays queued while it executes; it is removed even if the action throws.
                    while (!this._stop)
                    {
                        // Any exception, including one from an action, lands in the empty catch
                        // and skips the sleep for that round, and the loop continues.
                        try
                        {
                            LinkedListNode<TaskData> p = null;
                            lock (this._taskList)
                            {
                                if (0 < this._taskList.Count)
                                {
                                    p = this._taskList.First;
                                }
                            }
                            if (p != null)
                            {
                                try
                                {
                                    p.Value.action();
                                }
                                finally
                                {
                                    lock (this._taskList)
                                    {
                                        this._taskList.Remove(p);
                                    }
                                }
                            }
                            Thread.Sleep(50);
                        }
                        catch
                        {
                        }
                    }
                }
           );
        }
        public void Dispose()
        {
            // The worker checks the flag only between rounds, so Dispose waits for the running
            // action and the current sleep to end.
            this._stop = true;
            this._task.Wait();
            this._task.Dispose();
            this._task = null;
        }
        /// <summary>
        /// Walks back from the tail to the last entry whose priority is not higher and inserts
        /// after it, so equal priorities keep their arrival order. For example, priorities 0, 100,
        /// 100 plus a new 50 give 0, 50, 100, 100, and a value below all of them goes first.
        /// </summary>
        public void Regist(int pri, Action action)
        {
            var taskData = new TaskData(action, pri);
            lock (this._taskList)
            {
                var p = this._taskList.Last;
                while (p != null)
                {
                    if (p.Value.priority <= pri) { break; }
                    p = p.Previous;
                }
                if (p == null)
                {
                    this._taskList.AddFirst(taskData);
                }
                else
                {
                    this._taskList.AddAfter(p, taskData);
                }
            }
        }
        public void Regist<TResult>(int pri, Func<TResult> func)
        {
            // The result is discarded, and because the list holds this wrapper, Remove cannot find
            // the entry by the original func.
            Action action = delegate
            {
                func();
            };

            var taskData = new TaskData(action, pri);
            lock (this._taskList)
            {
                var p = this._taskList.Last;
                while (p != null)
                {
                    if (p.Value.priority <= pri) { break; }
                    p = p.Previous;
                }
                if (p == null)
                {
                    this._taskList.AddFirst(taskData);
                }
                else
                {
                    this._taskList.AddAfter(p, taskData);
                }
            }

        }

        /// <summary>
        /// Walks the list under the lock, since the worker may be changing it.
        /// </summary>
        public void Remove(Action action)
        {
            lock (this._taskList)
            {
                for (var p = this._taskList.First; p != null; p = p.Next)
                {
                    // Only the first entry with an equal delegate is removed.
                    if (p.Value.action == action)
                    {
                        this._taskList.Remove(p);
                        break;
                    }
                }
            }
        }

        private void FuncToAction<TResult>(Func<TResult> func)
        {
            func();
        }

        private class TaskData
        {
            public Action action;
            public int priority;
            public TaskData(Action action, int pri)
            {
                this.action = action;
                this.priority = pri;
            }
        }
    }


}
