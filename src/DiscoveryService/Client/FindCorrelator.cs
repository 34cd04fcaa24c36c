/*
 * Tracks the finds still running, keyed by FindId under a lock on the table. This lets replies be
 * matched to their context and each find be removed only once.
 */
using System;
using System.Collections.Generic;

namespace BelneVel.DiscoveryService.Client
{
    internal class FindCorrelator
    {
        private readonly Dictionary<string, FindContext> activeFindTable;

        public FindCorrelator()
        {
            activeFindTable = new Dictionary<string, FindContext>();
        }

        public void AddFind(FindContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            lock (activeFindTable)
                activeFindTable.Add(context.FindId, context);
        }

        public bool RemoveFind(FindContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            lock (activeFindTable)
                return activeFindTable.Remove(context.FindId);
        }

        public bool IsActive(FindContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            lock (activeFindTable)
                return activeFindTable.ContainsKey(context.FindId);
        }

        public FindContext LookupFind(string findId)
        {
            if (findId == null)
                throw new ArgumentNullException(nameof(findId));
            lock (activeFindTable)
            {
                activeFindTable.TryGetValue(findId, out var findContext);
                // Unknown or finished ids give null, so replies that arrive after completion are
                // ignored.
                return findContext;
            }
        }
    }
}
