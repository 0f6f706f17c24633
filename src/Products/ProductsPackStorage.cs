/*
 * Asset that lists product packs and finds one by key or by predicate; the typed variants cast the
 * match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Storage")]
	public class ProductsPackStorage : ScriptableObject
	{
		#region Fields
		[SerializeField] protected List<BaseProductsPack> m_Packs = new List<BaseProductsPack>();
		#endregion

		#region Methods
		public BaseProductsPack GetPack(string key)
		{
			// List.Find returns the first match, so with duplicate keys the earlier pack wins; no
			// match gives null.
			return m_Packs.Find(x => x.Key == key);
		}

		public T GetPack<T>(string key) where T : BaseProductsPack
		{
			BaseProductsPack _Pack = m_Packs.Find(x => x.Key == key);

			if (_Pack)
				return _Pack as T;

			return default;
		}

		public BaseProductsPack GetPack(Predicate<BaseProductsPack> predicate)
		{
			// A null predicate yields null instead of the exception List.Find would throw.
			if (predicate == null)
				return null;

			return m_Packs.Find(predicate);
		}

		public T GetPack<T>(Predicate<BaseProductsPack> predicate) where T : BaseProductsPack
		{
			if (predicate == null)
				return default;

			BaseProductsPack _Pack = m_Packs.Find(predicate);

			if (_Pack)
				return _Pack as T;

			return default;
		}
		#endregion
	}
}
