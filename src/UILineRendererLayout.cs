using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// Lays its children out along lineRenderer: evenly spaced over the line's length, the first at
/// its start and the last at its end (a single child in the middle).
/// </summary>
public class UILineRendererLayout : MonoBehaviour
{
	public UISimpleLineRenderer lineRenderer;

	private List<Transform> _childrens = new List<Transform>();

	public List<Transform> Childrens
	{
		get
		{
			return _childrens;
		}
		set
		{
			_childrens = value ?? new List<Transform>();
			Arrange();
		}
	}

	private void Arrange()
	{
		if (lineRenderer == null)
		{
			return;
		}
		int count = _childrens.Count;
		for (int i = 0; i < count; i++)
		{
			if (_childrens[i] == null)
			{
				continue;
			}
			float t = count == 1 ? 0.5f : (float)i / (count - 1);
			_childrens[i].position = lineRenderer.transform.TransformPoint(lineRenderer.GetPointAt(t));
		}
	}
}
