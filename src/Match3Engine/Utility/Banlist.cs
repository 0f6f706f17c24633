/*
 * List-backed ban set. Ban allows duplicates and Unban removes one occurrence, so an item banned
 * twice needs two unbans. Lookups are linear.
 */
using System;
using System.Collections.Generic;
namespace Match3Engine.Utility
{
	public sealed class Banlist<T>
	{
		private List<T> _banlist;
    
		public Banlist()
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

		public void Clear()
		{
			_banlist.Clear();
		}
	}
}
