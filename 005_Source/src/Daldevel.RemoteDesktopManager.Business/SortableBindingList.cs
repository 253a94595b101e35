using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A binding list (it tells the views bound to it when it changes) that can also be filled from a sequence, sorted
    /// and walked like a list.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }

            var raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                foreach (var item in new List<T>(items))
                {
                    Add(item);
                }
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }

            ResetBindings();
        }

        public void ForEach(Action<T> action)
        {
            foreach (var item in new List<T>(this))
            {
                action(item);
            }
        }

        public void Sort(Comparison<T> comparison)
        {
            var items = new List<T>(this);
            items.Sort(comparison);

            var raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                ClearItems();
                foreach (var item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }

            ResetBindings();
        }
    }
}
