/*
 * Complex product that adds a serialized weight, which IWeightObject's Weight property exposes
 * read-only.
 */
using UnityEngine;

namespace Products
{
	[System.Serializable]
	public class WeightedComplexProduct : ComplexProduct, IWeightObject
	{
		#region SERIALIZABLE FIELDS

		[SerializeField] protected float m_Weight;

		#endregion
		#region PROPERTIES

		public float Weight { get { return m_Weight; } }

		#endregion
	}
}
