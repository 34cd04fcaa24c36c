/*
 * Bundles the caller's callback and state with the facade's own state when a Begin call supplies a
 * callback. InvokeOriginalCallback rewraps the completed result in an AsyncResultInternal tagged
 * with InternalState, then hands it to the caller.
 */
using System;

namespace BelneVel.OnlineServicesFacade
{
    internal class AsyncStateInternal
    {
        public AsyncStateInternal(AsyncCallback originalCallback, object originalState, object internalState)
        {
            OriginalCallback = originalCallback;
            OriginalState = originalState;
            InternalState = internalState;
        }

        public AsyncCallback OriginalCallback { get; }

        public object OriginalState { get; }

        public object InternalState { get; }

        internal void InvokeOriginalCallback(IAsyncResult asyncResult)
        {
            var wrapper = new AsyncResultInternal(asyncResult, InternalState);
            OriginalCallback?.Invoke(wrapper);
        }
    }
}
