/*
 * A Product with a serialized float weight, exposed through Weight for IWeightObject.
 */
using System;
using UnityEngine;

namespace Products
{
	[Serializable]
	public class WeightedProduct : Product, IWeightObject
	{
		#region Fields
		[SerializeField] protected float m_Weight;

		#endregion

		#region Properties
		public float Weight => m_Weight;
		#endregion
	}
}
