/*
 * Applies one sorting layer, one sorting order and a colour fade to every renderer in a fixed
 * array, with no validation step. It reports layer and order from the first renderer, and every
 * renderer gets the same sortingOrder.
 */
using UnityEngine;
using DG.Tweening;

public class ArtRootHorizontalGroup : Match3Engine.Core.ArtRootComponent
{
	[SerializeField]
	private Renderer[] renderers;
	
	public override string GetLayer()
	{
		return renderers[0].sortingLayerName;
	}
	
	public override void SetLayer(string layerName)
	{
		for(int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].sortingLayerName = layerName;
		}
	}
	
	public override int GetOrderLayer()
	{
		return renderers[0].sortingOrder;
	}
	
	public override void SetOrderLayer(int layerNumber)
	{
		for(int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].sortingOrder = layerNumber;
		}
	}
	
	public override void Fade(Color color, float duration, float delay)
	{
		for(int i = 0; i < renderers.Length; ++i)
		{
			Renderer renderer = renderers[i];

			for(int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];
				
				// Tweens each material's colour to the target after delay seconds, over duration
				// seconds.
				Tweener tweeer = material.DOColor(color, duration).SetDelay(delay);
				tweeer.Play();
			}
		}
	}
}
