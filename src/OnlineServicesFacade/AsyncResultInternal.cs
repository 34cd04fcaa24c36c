/*
 * Wraps an IAsyncResult from the service proxy together with a tag object, so the facade's End
 * methods can recover both the original result and the request it belongs to. The wait handle and
 * completion flags pass straight through, and only AsyncState is translated.
 */
using System;
using System.Threading;

namespace BelneVel.OnlineServicesFacade
{
    internal class AsyncResultInternal : IAsyncResult, IDisposable
    {
        private bool disposed;

        internal AsyncResultInternal(IAsyncResult asyncResult, object tag)
        {
            // The wrapped result is read on every property access, so it must not be null.
            OriginalResult = asyncResult;
            Tag = tag;
        }

        public object AsyncState
        {
            // With a callback, WCF carries the AsyncStateInternal, which holds the caller's state;
            // otherwise the caller's state is the state of the wrapped result.
            get { return OriginalResult.AsyncState is AsyncStateInternal state ? state.OriginalState : OriginalResult.AsyncState; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return OriginalResult.AsyncWaitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return OriginalResult.CompletedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return OriginalResult.IsCompleted; }
        }

        internal IAsyncResult OriginalResult { get; }

        internal object Tag { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposes a disposable tag only on the first call made with disposing set; a call
            // from a finalizer or a repeat call just marks the instance disposed.
            if (!disposed && (disposing))
            {
                (Tag as IDisposable)?.Dispose();
            }

            disposed = true;
        }
    }
}
