/*
 * Treats a list of renderers as one art root. Awake checks that the list is non-empty and that all
 * its renderers share one sorting layer, and GetLayer and SetLayer work only after that check
 * passes; otherwise they throw. Sorting order and colour fades are applied across the whole list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ArtRootGroup : Match3Engine.Core.ArtRootComponent
{
	[SerializeField]
	private List<Renderer> renderers;
	
	private bool _initialized;
	
	
	public List<Renderer> Renderers { get { return renderers; } }
	
	protected virtual void Awake()
	{
		_initialized = false;
		if(GroupInitiazized())
		{
			if(OnceGroupLayer())
			{
				// Flipped from the false set above, so the group counts as valid only on this
				// path.
				_initialized = !_initialized;
			}
			else
			{
				Debug.Log(String.Format("{0} ArtRootGroup must have once sortingLayerName!", gameObject.name));
			}
		}
		else
		{
			Debug.Log(String.Format("{0} ArtRootGroup is empty!", gameObject.name));
		}
	}
	
	protected virtual void OnDestroy()
	{
		if(renderers != null)
		{
			for(int i = 0; i < renderers.Count; ++i)
			{
				renderers[i] = null;
			}
			
			renderers = null;				
		}
	}
	
	public override string GetLayer()
	{
		if(_initialized)
		{
			return renderers[0].sortingLayerName;
		}
		
		throw new Exception(String.Format("{0} Fail! Please check log exception!", gameObject.name));
	}
	
	public override void SetLayer(string layer)
	{
		if(_initialized)
		{
			GroupLayerSetter(layer);
		}
		else
		{
			throw new Exception(String.Format("{0} Fail! Please check log exception!", gameObject.name));
		}
	}
	
	public override int GetOrderLayer()
	{
		return renderers[0].sortingOrder;
	}
	
	public override void SetOrderLayer(int layer)
	{
		int tempLayer = layer;
		
		// Walks from the last renderer to the first, so later list entries get the lower orders.
		// Example: three renderers and layer 5 give renderers[2]=5, renderers[1]=6 and
		// renderers[0]=7.
		for(int i = renderers.Count - 1; 0 <= i; --i)
		{
			renderers[i].sortingOrder = tempLayer;
			tempLayer++;
		}
	}
	
	
	private bool OnceGroupLayer()
	{
		bool equal = true;
		// Compares neighbours and stops at the first mismatch. With one renderer the loop never
		// runs and the group counts as uniform. Example: layers A, A, B fail at i = 2.
		for(int i = 1; i < renderers.Count && equal != false; ++i)
		{
			equal = renderers[i - 1].sortingLayerName.Equals(renderers[i].sortingLayerName);	
		}
		
		return equal;
	}
	
	private bool GroupInitiazized()
	{
		return renderers != null && 0 < renderers.Count;
	}
	
	private void GroupLayerSetter(string layer)
	{
		for(int i = 0; i < renderers.Count; ++i)
		{
			renderers[i].sortingLayerName = layer;
		}
	}
	
	public override void Fade(Color color, float duration, float delay)
	{
		for(int i = 0; i < renderers.Count; ++i)
		{
			Renderer renderer = renderers[i];

			for(int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];
				
				Tweener tweeer = material.DOColor(color, duration).SetDelay(delay);
				tweeer.Play();
			}
		}
	}
}
