/*
 * Wraps a FindContext as the IAsyncResult that DeviceFinder's Begin and End probe calls hand out,
 * linking the two both ways so that completing the context can complete the result.
 */
using System;
using BelneVel.CoreUtil.Attributes;
using BelneVel.DiscoveryService.Implementation;

namespace BelneVel.DiscoveryService.Client
{
    internal class FindAsyncResult : AsyncResult
    {
        public FindContext Context { get; private set; }

        public FindAsyncResult(FindContext context, [CanBeNull] AsyncCallback callback, [CanBeNull] object state)
            : base(callback, state)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            Context = context;
            // This back-reference is how CompleteFind reaches the result from the context alone.
            Context.AsyncResult = this;
        }

        public void Complete(Exception error)
        {
            Complete(false, error);
        }

        public void End()
        {
            End<FindAsyncResult>(this);
        }

        /// <summary>
        /// Rejects null and any IAsyncResult that BeginProbe did not create.
        /// </summary>
        public static FindAsyncResult Validate(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
                throw new ArgumentNullException(nameof(asyncResult));
            var findAsyncResult = asyncResult as FindAsyncResult;
            if (findAsyncResult == null)
                throw new ArgumentException("The specified async result is invalid.", nameof(asyncResult));
            return findAsyncResult;
        }
    }
}
