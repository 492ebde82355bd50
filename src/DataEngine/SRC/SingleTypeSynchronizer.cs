/*
 * Compares a new list with an old one by ID and reports the old items that are gone, the new items
 * that were added and the pairs present in both. The comparing is SBProtocol.Synchronizer's.
 */
using System;
using System.Collections.Generic;
using SBProtocol;

namespace DataEngine.SRC
{
    public class SingleTypeSynchronizer<TId, T>
    {
        private readonly Synchronizer<T, TId> _sync;
        private readonly Action<T> _removed;
        private readonly Action<T> _added;
        private readonly Action<T, T> _updated;

        public SingleTypeSynchronizer(IEnumerable<T> master, IEnumerable<T> slave, Func<T, TId> getId,
            Action<T> removed, Action<T> added, Action<T, T> updated)
        {
            _sync = new Synchronizer<T, TId>(master, slave, getId);
            _removed = removed;
            _added = added;
            _updated = updated;
        }

        public void SyncItems()
        {
            _sync.SyncItems((action, item) =>
            {
                if (action == ItemAction.Remove)
                    _removed?.Invoke(item);
                else
                    _added?.Invoke(item);
            }, _updated);
        }
    }
}
