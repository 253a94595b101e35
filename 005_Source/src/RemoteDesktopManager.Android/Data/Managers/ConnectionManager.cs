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
                    if (value)
                    {
                        cfu = null;
                        cfv = null;
                    }
                    IsUpToDate = !value;
                }
            }

            private bool IsUpToDate
            {
                get { return cfw; }
                set { cfw = value; }
            }

            public Dictionary<string, Connection> ApplicationCacheById
            {
                get
                {
                    if (cfv == null)
                    {
                        try
                        {
                            cfv = ConnectionCache.Where(c => c.ConnectionType == ConnectionType.Application).ToList().GroupBy(c => c.GroupMain, c => c).ToDictionary(g => g.Key, g => g.FirstOrDefault());
                        }
                        catch
                        {
                            cfv = ConnectionCache.ToList().Where(c => c.ConnectionType == ConnectionType.Application).GroupBy(c => c.GroupMain, c => c).ToDictionary(g => g.Key, g => g.FirstOrDefault());
                        }
                    }
                    return cfv;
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
                if (items == null || items.Length <= 0)
                    return;

                ConnectionCache.AddRange(items);
                IsDirty = true;
            }

            public void Clear()
            {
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
                _connectionCache.RemoveAll(match);
                IsDirty = true;
            }

            public void Rebuild(bool force = false)
            {
                if (ConnectionCache.Count == 0)
                {
                    LoadConnections();
                    return;
                }

                if (!IsDirty && !force)
                    return;

                GenerateConnectionFromProvider(ConnectionCache);
                cfu = null;
                IsDirty = false;
            }

            public Connection[] GetCache()
            {
                if (cfu == null)
                    cfu = ConnectionCache.ToArray();
                return cfu;
            }
        }
    }
}
