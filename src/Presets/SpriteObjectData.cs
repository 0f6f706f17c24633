/*
 * Serializable description of a UI sprite: id, layout, color, image type, fill method, aspect flag
 * and sprite reference. Two static helpers copy these between an Image-backed sprite reference and
 * the data, and Clone gives an independent copy apart from the shared sprite reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Presets
{
	[System.Serializable]
	public class SpriteObjectData : System.ICloneable
	{
		public string id;
		[RectTransformData] public RectTransformData position;
		public Color color = Color.white;
		public Image.Type imageType;
		public Image.FillMethod fillMethod;
		public bool preserveAspect;
		public AssetBundleSprite spriteReference;

		public static void CopySpriteReferenceFromData(UISpriteAssetReference uiReference, SpriteObjectData data)
		{
			// A null reference or null data makes the call do nothing. Position is not touched by
			// either copy helper.
			if (uiReference == null || data == null) { return; }

			uiReference.name = data.id;
			uiReference.Image.color = data.color;
			uiReference.Image.type = data.imageType;
			uiReference.Image.fillMethod = data.fillMethod;
			uiReference.Image.preserveAspect = data.preserveAspect;
			uiReference.asset = data.spriteReference;
		}

		public static void CopyDataFromSpriteReference(UISpriteAssetReference uiReference, SpriteObjectData data)
		{
			if (uiReference == null || data == null) { return; }

			data.id = uiReference.name;
			data.color = uiReference.Image.color;
			data.imageType = uiReference.Image.type;
			data.fillMethod = uiReference.Image.fillMethod;
			data.preserveAspect = uiReference.Image.preserveAspect;
			data.spriteReference = uiReference.asset;
		}

		public object Clone()
		{
			// Position is cloned as well, so layout edits don't leak between copies, while the
			// sprite reference stays shared.
			SpriteObjectData spriteData = new SpriteObjectData();

			spriteData.id = id;
			spriteData.position = (RectTransformData)position.Clone();
			spriteData.color = color;
			spriteData.imageType = imageType;
			spriteData.fillMethod = fillMethod;
			spriteData.preserveAspect = preserveAspect;
			spriteData.spriteReference = spriteReference;

			return spriteData;
		}
	}
}
