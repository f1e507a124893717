/*
 * Wraps a List<T> and keeps an optional RecyclerView adapter informed of each edit, so callers
 * change data through this class rather than through the list. Each mutator changes mItems first
 * and then sends the matching Notify call. When Adapter is null the list still changes, with no
 * notification. Add, Updated, Changed and Remove report exceptions to crash reporting instead of
 * throwing. The indexer's getter falls back to the first item for a bad index, and its setter
 * ignores bad indexes.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Portable.Helpers;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace DraneLia.Library.Adapters
{
    internal class UniversalRecycler<T>
    {
        /// <summary>
        /// Public, so edits made directly on it send no notification.
        /// </summary>
        public readonly List<T> mItems;
        public UniversalRecycler()
        {
            mItems = new List<T>();
        }

        /// <summary>
        /// Left null until a caller assigns the adapter that should be told of changes.
        /// </summary>
        public RecyclerView.Adapter Adapter { get; set; }

        /// <summary>
        /// The item is always appended at the end, and the insert is reported at that last row;
        /// the position argument is not used.
        /// </summary>
        public void Add(T item, int position = 0)
        {
            try {
                mItems.Add(item);
                Adapter?.NotifyItemInserted(mItems.Count - 1);
            }
            catch (Exception err)
            {
                var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "UniversalRecycler.Add" }
            };
                Crashes.TrackError(err, parameters);
            }
        }

        /// <summary>
        /// Moves the slot at oldposition to newposition by shifting the entries in between one
        /// step, then writes item there. The count stays the same. For example, [A,B,C,D] with
        /// (1,3,X) becomes [A,C,D,X], and with (3,1,X) it becomes [A,X,B,C].
        /// </summary>
        public void Updated(int oldposition, int newposition, T item)
        {
            try
            {
                if (oldposition < newposition)
                {
                    for (int x = oldposition; x < newposition; x++)
                    {
                        this[x] = this[x + 1];
                        Adapter?.NotifyItemChanged(x);
                    }
                }
                else
                {
                    for (int x = oldposition; x > newposition; x--)
                    {
                        this[x] = this[x - 1];
                        Adapter?.NotifyItemChanged(x);
                    }
                }
                this[newposition] = item;
                Adapter?.NotifyItemChanged(newposition);
                // After the single-row notifications, every row is notified again.
                ReloadAll();
            }
            catch (Exception err)
            {
                var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "UniversalRecycler.Updated" }
            };
                Crashes.TrackError(err, parameters);
            }
        }

        /// <summary>
        /// Sends one NotifyItemChanged per row, so n items mean n calls.
        /// </summary>
        private void ReloadAll()
        {
            try
            {
                for (int x = 0; x < mItems.Count; x++)
                {
                    Adapter?.NotifyItemChanged(x);
                }
            }
            catch (Exception err)
            {
                var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "UniversalRecycler.ReloadAll" }
            };
                Crashes.TrackError(err, parameters);
            }
        }

        /// <summary>
        /// Replaces in place. An out-of-range index is ignored by the setter, but the change is
        /// still reported for that position.
        /// </summary>
        public void Changed(int position, T item)
        {
            try
            {
                this[position] = item;
                Adapter?.NotifyItemChanged(position);
            }
            catch (Exception err)
            {
                var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "UniversalRecycler.Changed" }
            };
                Crashes.TrackError(err, parameters);
            }
        }

        public void Remove(int position)
        {
            try
            {
                // An invalid index throws here, so no removal is reported.
                mItems.RemoveAt(position);
                Adapter?.NotifyItemRemoved(position);
            }
            catch (Exception err)
            {
                var parameters = new Dictionary<string, string> {
                { "UserName", AppSettings.UserName.ToString() },
                { "Location", "UniversalRecycler.Remove" }
            };
                Crashes.TrackError(err, parameters);
            }
        }

        /// <summary>
        /// Reading index 5 from three items returns item 0. On an empty list the fallback throws,
        /// and that exception leaves the getter.
        /// </summary>
        public T this[int index]
        {
            get
            {
                try
                {
                    return mItems[index];
                }
                catch (Exception)
                {
                    return mItems[0];
                }               
            }
            set
            {
                try
                {
                    mItems[index] = value;
                }
                catch (Exception) { }
                
            }
        }

        public int Count => mItems.Count;

        /// <summary>
        /// Not wrapped in a try, and tells the adapter the whole data set changed.
        /// </summary>
        public void Clear()
        {
            mItems.Clear();
            Adapter?.NotifyDataSetChanged();
        }
    }
}
