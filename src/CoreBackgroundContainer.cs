/*
 * Asset pairing a bundle-loaded sprite with a selection weight; Weight is virtual so subclasses
 * can override it.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Scriptable Objects/" + "CoreBackgroundContainer")]
public class CoreBackgroundContainer : ScriptableObject, IWeightObject
{
	[SerializeField]
	AssetBundleSprite _image;
	[SerializeField]
	float			  _weight;

	public virtual float 	Weight
	{
		get { return _weight; }
	}

	public Sprite GetSprite()
	{
		return _image.GetSource();
	}
}
