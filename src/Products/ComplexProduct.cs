/*
 * Groups child products, kept in a Unity-serialized list, and forwards every operation to them in
 * list order. Setting the parent pack stores it on the base and copies it to each child. Use and
 * each Track overload call the same method on every child. PricedComplexProduct adds a serialized
 * integer price.
 */
using System;
using System.Collections.Generic;

namespace Products
{
	[Serializable]
	public class ComplexProduct : BaseProduct
	{
		[UnityEngine.SerializeField]
		protected List<Product> m_ChildProducts = new List<Product>();

		public List<Product> ChildProducts
		{
			get { return m_ChildProducts; }
		}

		public override BaseProductsPack ParentProductsPack
		{
			get
			{
				return base.ParentProductsPack;
			}
			set
			{
				base.ParentProductsPack = value;
				for(int i = 0; i < m_ChildProducts.Count; i++)
				{
					Product child = m_ChildProducts[i];
					// Only the children present now are updated; a child added later keeps its own
					// parent pack until this setter runs again.
					child.ParentProductsPack = value;
				}
			}
		}

		public override void Use()
		{
			for (int i = 0; i < m_ChildProducts.Count; i++)
			{
				Product child = m_ChildProducts[i];
				child.Use();
			}
		}

		public override bool CanBeUsed()
		{
			for (int i = 0; i < m_ChildProducts.Count; i++)
			{
				Product child = m_ChildProducts[i];
				// Returns false at the first child that cannot be used; with no children the loop
				// never runs and the result is true.
				if(!child.CanBeUsed())
					return false;
			}
			return true;
		}

		public override void Track(int productActionId)
		{
			for (int i = 0; i < m_ChildProducts.Count; i++)
			{
				Product child = m_ChildProducts[i];
				child.Track(productActionId);
			}
		}

		public override void Track(int productActionId, string adsPlacement)
		{
			for (int i = 0; i < m_ChildProducts.Count; i++)
			{
				Product child = m_ChildProducts[i];
				child.Track(productActionId, adsPlacement);
			}
		}

		public override void Track(int productActionId, int count)
		{
			for (int i = 0; i < m_ChildProducts.Count; i++)
			{
				Product child = m_ChildProducts[i];
				child.Track(productActionId, count);
			}
		}
	}

	[Serializable]
	public class PricedComplexProduct : ComplexProduct
	{
		[UnityEngine.SerializeField]
		protected int m_Price;

		public int Price
		{
			get { return m_Price; }
		}
	}
}
