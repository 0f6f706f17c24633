/*
 * Ban list kept in a List, so duplicates are allowed and Unban removes only one occurrence. Baned
 * searches the list linearly. GetList returns the internal list itself, so any change made through
 * it changes the bans.
 */
using System;
using System.Collections.Generic;

namespace Match3Engine.Utility
{
    public sealed class Blacklist<T> : IBlacklist<T>
    {
        private List<T> _banlist;

        public Blacklist()
        {
            _banlist = new List<T>();
        }

        public void Ban(T item)
        {
            _banlist.Add(item);
        }

        public void Unban(T item)
        {
            _banlist.Remove(item);
        }

        public bool Baned(T item)
        {
            return _banlist.Contains(item);
        }

        public List<T> GetList()
        {
            return _banlist;
        }

        public void Clear()
        {
            _banlist.Clear();
        }
    }
}
