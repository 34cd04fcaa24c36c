/*
 * Base for IAsyncResult objects that a subclass finishes by calling Complete once; End then
 * returns the result or rethrows the stored error. One lock guards the completion flags and the
 * lazily made wait handle, so the handle ends up signalled whether it is created before or after
 * completion.
 */
using System;
using System.Threading;

namespace BelneVel.DiscoveryService.Implementation
{
    /// <summary>
    /// Base of the finder's async results: Complete marks it done, releases waiters and calls the
    /// callback; End waits for completion and rethrows the stored error.
    /// </summary>
    internal abstract class AsyncResult : IAsyncResult
    {
        private readonly AsyncCallback callback;
        private readonly object thisLock = new object();
        private ManualResetEvent waitHandle;
        private Exception error;

        protected AsyncResult(AsyncCallback callback, object state)
        {
            this.callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (thisLock)
                {
                    // Made on first request, already signalled if completion has happened,
                    // otherwise set later by Complete; both run under thisLock, so no Set can be
                    // missed.
                    return waitHandle ?? (waitHandle = new ManualResetEvent(IsCompleted));
                }
            }
        }

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted { get; private set; }

        protected void Complete(bool completedSynchronously, Exception error)
        {
            lock (thisLock)
            {
                CompletedSynchronously = completedSynchronously;
                this.error = error;
                IsCompleted = true;
                waitHandle?.Set();
            }

            // The callback runs after the lock is released, so user code, which may call End or
            // read AsyncWaitHandle, never runs while thisLock is held.
            callback?.Invoke(this);
        }

        protected static TAsyncResult End<TAsyncResult>(IAsyncResult result)
            where TAsyncResult : AsyncResult
        {
            var asyncResult = (TAsyncResult)result;
            // When already complete no wait handle is created at all.
            if (!asyncResult.IsCompleted)
                asyncResult.AsyncWaitHandle.WaitOne();
            if (asyncResult.error != null)
                throw asyncResult.error;
            return asyncResult;
        }
    }
}
