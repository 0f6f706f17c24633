/*
 * Serializable product that holds a list of weighted child products and passes use, usability
 * checks and tracking on to the one child chosen by RandomIndex. A caller must set RandomIndex
 * before Use, CanBeUsed or Track do anything. While it stays -1, those calls do nothing, and
 * CanBeUsed returns false. Setting ParentProductsPack also sets the same pack on every child, so
 * the children report the same parent as this product.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Products
{
	[System.Serializable]
	public class WeightedChildsComplexProduct : BaseProduct
	{
		#region SERIALIZABLE FIELDS

		[SerializeField] protected List<WeightedProduct> m_ChildProducts = new List<WeightedProduct>();

		#endregion
		#region NONSERIALIZABLE FIELDS

		/// <summary>
		/// A single buffer reused by WeightedChildProducts. Each read clears it and refills it, so
		/// any reference held from an earlier read changes too.
		/// </summary>
		protected WeightedList<WeightedProduct> m_WeightedChildProducts = new WeightedList<WeightedProduct>();
		/// <summary>
		/// -1 means no child has been chosen. Any other value must be a valid index into
		/// m_ChildProducts, or the lookups below throw.
		/// </summary>
		protected int m_RandomIndex = -1;

		#endregion
		#region PROPERTIES
		public virtual int RandomIndex
		{ get { return m_RandomIndex; } set { m_RandomIndex = value; } }
		public List<WeightedProduct> ChildProducts { get { return m_ChildProducts; } }
		public WeightedList<WeightedProduct> WeightedChildProducts
		{ 
			get
			{
				m_WeightedChildProducts.Clear();
				m_WeightedChildProducts.AddRange(m_ChildProducts);
				return m_WeightedChildProducts;
			}
		}
		public override BaseProductsPack ParentProductsPack
		{
			get { return base.ParentProductsPack; }
			set
			{
				base.ParentProductsPack = value;

				for (int i = 0; i < m_ChildProducts.Count; i++)
				{
					WeightedProduct child = m_ChildProducts[i];

					child.ParentProductsPack = value;
				}
			}
		}

		#endregion
		#region PUBLIC METHODS

		public override void Use()
		{
			if (m_RandomIndex != -1)
			{
				WeightedProduct weightedProduct = m_ChildProducts[m_RandomIndex];
				weightedProduct.Use();
			}
		}
		public override bool CanBeUsed()
		{
			if (m_RandomIndex != -1)
			{
				WeightedProduct weightedProduct = m_ChildProducts[m_RandomIndex];
				return weightedProduct.CanBeUsed();
			}
			return false;
		}
		public override void Track(int productActionId)
		{
			if (m_RandomIndex != -1)
			{
				WeightedProduct weightedProduct = m_ChildProducts[m_RandomIndex];
				weightedProduct.Track(productActionId);
			}
		}
		public override void Track(int productActionId, string adsPlacement)
		{
			if (m_RandomIndex != -1)
			{
				WeightedProduct weightedProduct = m_ChildProducts[m_RandomIndex];
				weightedProduct.Track(productActionId, adsPlacement);
			}
		}
		public override void Track(int productActionId, int count)
		{
			if (m_RandomIndex != -1)
			{
				WeightedProduct weightedProduct = m_ChildProducts[m_RandomIndex];
				weightedProduct.Track(productActionId, count);
			}
		}

		#endregion
	}
}
