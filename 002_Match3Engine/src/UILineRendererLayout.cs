using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// Draws lineRenderer through the given children, in order, so the line joins the elements of a
/// row wherever the layout has put them.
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
			UpdateLine();
		}
	}

	private void LateUpdate()
	{
		UpdateLine();
	}

	private void UpdateLine()
	{
		if (lineRenderer == null)
		{
			return;
		}
		_childrens.RemoveAll(x => x == null);
		Vector2[] points = new Vector2[_childrens.Count];
		for (int i = 0; i < _childrens.Count; i++)
		{
			points[i] = lineRenderer.transform.InverseTransformPoint(_childrens[i].position);
		}
		lineRenderer.Points = points;
	}
}
