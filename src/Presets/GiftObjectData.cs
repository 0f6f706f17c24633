/*
 * Serializable gift entry: an id, a layout and a prefab reference. Clone copies the layout deeply
 * but shares the prefab reference.
 */
using UnityEngine;

namespace Presets
{
	[System.Serializable]
	public class GiftObjectData : System.ICloneable
	{
		public string id;
		[RectTransformData] public RectTransformData position;
		public AssetBundleGameObject prefabReference;

		public object Clone()
		{
			GiftObjectData giftObjectData = new GiftObjectData();
			giftObjectData.id = id;
			giftObjectData.position = (RectTransformData)position.Clone();
			giftObjectData.prefabReference = prefabReference;
			return giftObjectData;
		}

		/// <summary>
		/// Loads the referenced prefab's source object and returns its component of type T.
		/// </summary>
		public T GetPrefab<T>() where T : UnityEngine.Component
		{
			GameObject source = this.prefabReference.GetSource();
			return source.GetComponent<T>();
		}
	}
}
