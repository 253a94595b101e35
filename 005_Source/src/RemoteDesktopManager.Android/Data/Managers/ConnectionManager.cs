/*
 * Keeps an in-memory list of connections along with two views derived from it: an array snapshot
 * and a dictionary of application-type connections keyed by GroupMain. Every change to the list
 * marks the cache dirty, which discards both views so they are built again the next time they are
 * read. Rebuild loads connections when the list is empty. Otherwise it regenerates from the
 * provider only when the cache is dirty or forced, and then clears the dirty flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Connection = Daldevel.RemoteDesktopManager.Business.Connection;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionManager
    {
        internal partial class ConnectionCacheClass
        {
            private readonly List<Connection> _connectionCache = new List<Connection>();

            protected internal List<Connection> ConnectionCache => _connectionCache;

            public int Count { get; }

            internal bool IsDirty
            {
                get { return !IsUpToDate; }
                private set
                {
                    // Only marking dirty discards the derived views; clearing the flag leaves them
                    // as they are.
                    if (value)
                    {
                        cachedArray = null;
                        applicationCacheById = null;
                    }
                    IsUpToDate = !value;
                }
            }

            private bool IsUpToDate
            {
                get { return isUpToDate; }
                set { isUpToDate = value; }
            }

            public Dictionary<string, Connection> ApplicationCacheById
            {
                get
                {
                    if (applicationCacheById == null)
                    {
                        try
                        {
                            // Groups by GroupMain and keeps the first connection in list order for
                            // each key, so ToDictionary never sees a duplicate key. For example,
                            // two application connections that share GroupMain "A" yield one entry
                            // holding the earlier one. The catch repeats the query on a ToList
                            // copy taken before filtering.
                            applicationCacheById = ConnectionCache.Where(c => c.ConnectionType == ConnectionType.Application).ToList().GroupBy(c => c.GroupMain, c => c).ToDictionary(g => g.Key, g => g.FirstOrDefault());
                        }
                        catch
                        {
                            applicationCacheById = ConnectionCache.ToList().Where(c => c.ConnectionType == ConnectionType.Application).GroupBy(c => c.GroupMain, c => c).ToDictionary(g => g.Key, g => g.FirstOrDefault());
                        }
                    }
                    return applicationCacheById;
                }
            }

            public void Add(Connection item)
            {
                if (item == null)
                    return;

                ConnectionCache.Add(item);
                IsDirty = true;
            }

            public void AddRange(Connection[] items)
            {
                // A null or empty array is a no-op and leaves the dirty flag untouched.
                if (items == null || items.Length <= 0)
                    return;

                ConnectionCache.AddRange(items);
                IsDirty = true;
            }

            public void Clear()
            {
                // An emptied list makes the next Rebuild call LoadConnections instead of
                // regenerating.
                ConnectionCache.Clear();
                IsDirty = true;
            }

            public void ForceDirty()
            {
                IsDirty = true;
            }

            public void Remove(Connection item)
            {
                if (item == null)
                    return;

                ConnectionCache.Remove(item);
                IsDirty = true;
            }

            public void RemoveAll(Predicate<Connection> match)
            {
                // Marks the cache dirty even when no item matched.
                _connectionCache.RemoveAll(match);
                IsDirty = true;
            }

            public void Rebuild(bool force = false)
            {
                // An empty list is loaded rather than regenerated, and the dirty check is skipped.
                if (ConnectionCache.Count == 0)
                {
                    LoadConnections();
                    return;
                }

                if (!IsDirty && !force)
                    return;

                GenerateConnectionFromProvider(ConnectionCache);
                // Drops the snapshot so GetCache copies the list as it stands after generation.
                cachedArray = null;
                IsDirty = false;
            }

            public Connection[] GetCache()
            {
                // The same array instance is returned to every caller until the cache is marked
                // dirty again.
                if (cachedArray == null)
                    cachedArray = ConnectionCache.ToArray();
                return cachedArray;
            }
        }
    }
}
