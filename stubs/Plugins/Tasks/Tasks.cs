// Stand-in of the U3D.Threading.Tasks asset: its own Task and Task<T>, handing on to
// System.Threading.Tasks for workers and to the host's main-thread queue (StandIn.Host.Post).
// RunInMainThread called on the main thread runs at once; from a worker it runs at the host's next
// frame. A worker's run counts as work in flight (Host.BeginWork/EndWork), except while it waits
// in Wait or Result, so that an unpaced frame never waits for a worker that waits for the frame.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using StandIn;
using Sys = System.Threading.Tasks;

namespace U3D.Threading.Tasks
{
    public class Task
    {
        [ThreadStatic] static bool working;
        internal readonly Sys.Task inner;

        int waiting;

        internal Task(Sys.Task inner)
        {
            this.inner = inner;
            // Workers waiting in Wait are counted again as the task completes, before they wake, and
            // continuations start on the completing thread: no unpaced frame slips in between.
            inner.ContinueWith(_ => { lock (this) for (; waiting > 0; waiting--) Host.BeginWork(); }, Sync);
        }

        internal const Sys.TaskContinuationOptions Sync = Sys.TaskContinuationOptions.ExecuteSynchronously;

        public static Task Run(Action action) => new Task(Work(() => { action(); return true; }));

        public static Task RunInMainThread(Action action)
        {
            if (Host.IsMainThread)
            {
                try { action(); return new Task(Sys.Task.CompletedTask); }
                catch (Exception e) { return new Task(Sys.Task.FromException(e)); }
            }
            var done = new Sys.TaskCompletionSource<bool>();
            Host.Post(() =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return new Task(done.Task);
        }

        /// <summary>Completes when every task that the list holds at the call has.</summary>
        public static Task WhenAll(IList<Task> tasks)
        {
            var all = new List<Task>(tasks);
            return Run(() => { foreach (Task t in all) t.Wait(); });
        }

        public void Wait()
        {
            if (!working) { inner.Wait(); return; }
            lock (this)
            {
                if (inner.IsCompleted) { inner.Wait(); return; }
                waiting++;
                Host.EndWork();
            }
            inner.Wait();
        }

        public Task ContinueWith(Action<Task> action) => new Task(inner.ContinueWith(_ => Work(() => { action(this); return true; }), Sync).Unwrap());

        public Task ContinueInMainThreadWith(Action<Task> action) => new Task(inner.ContinueWith(_ => RunInMainThread(() => action(this)).inner, Sync).Unwrap());

        /// <summary>Runs the function on a worker thread of its own (workers that wait for the main
        /// thread must not starve the pool), counted as work in flight; an exception is logged.</summary>
        internal static Sys.Task<T> Work<T>(Func<T> func)
        {
            Host.BeginWork();
            return Sys.Task.Factory.StartNew(() =>
            {
                working = true;
                try { return func(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); throw; }
                finally { working = false; Host.EndWork(); }
            }, System.Threading.CancellationToken.None, Sys.TaskCreationOptions.LongRunning, Sys.TaskScheduler.Default);
        }
    }

    public class Task<T> : Task
    {
        Task(Sys.Task<T> inner) : base(inner) { }

        public static Task<T> Run(Func<T> func) => new Task<T>(Work(func));

        public T Result
        {
            get
            {
                Wait();
                return ((Sys.Task<T>)inner).Result;
            }
        }

        public Task ContinueWith(Action<Task<T>> action) => new Task(inner.ContinueWith(_ => Work(() => { action(this); return true; }), Sync).Unwrap());
    }
}
