/*
 * Fans every art call out to a list of child art roots. Reads come from the first child, or from
 * the last values set when the list is empty. Setting the order stacks the children so that
 * earlier ones draw above later ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Core;

public class ArtRootComposite : ArtRootComponent
{
	[SerializeField]
	public List<ArtRootComponent> compositeList;
	private string _defaultLayer;
	private int _defaultOrderLayer;

	public override void Fade ( Color color, float duration, float delay ) {
		for (int i = 0; i < compositeList.Count; i++)
		{
			compositeList[i].Fade ( color, duration, delay );
		}
	}

	public override string GetLayer () {
		return 0 < compositeList.Count ? compositeList[0].GetLayer() : _defaultLayer;
	}

	public override int GetOrderLayer() {
		return 0 < compositeList.Count ? compositeList[0].GetOrderLayer() : _defaultOrderLayer;
	}

	public override void SetLayer ( string layer ) {
		_defaultLayer = layer;
		for (int i = 0; i < compositeList.Count; i++)
		{
			compositeList[i].SetLayer( layer );
		}
	}

	public override void SetOrderLayer( int layer ) {
		_defaultOrderLayer = layer;

		int orderLayer = layer;
		// Walks from the end, so the last child gets the given order and each earlier one gets one
		// more than the previous child reports; for 10 with three children, index 2, 1 and 0 get
		// 10, 11 and 12.
		for (int i = compositeList.Count - 1; 0 <= i ; i--) {
			compositeList[i].SetOrderLayer( orderLayer );
			orderLayer = compositeList[i].GetOrderLayer() + 1;
		}
	}
}
