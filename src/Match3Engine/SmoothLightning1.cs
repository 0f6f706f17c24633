/*
 * Draws a jittery bolt between two transforms. It places bend points evenly between them and moves
 * each by a random offset that is redrawn at a set frequency. These points, with both ends, go
 * through Utils.SmoothCurve, and the result feeds the LineRenderer. Missing or inactive ends
 * trigger a fade-out animation and destruction. The static Create overloads fetch a
 * SmoothLightning item from ContentAssistant and set its fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine
{
	public class SmoothLightning1 : MonoBehaviour
	{
		public Transform start;
		public Transform end;
		public int bend = 2;
		public Vector3[] bendPoint;	

		public Color startColor;
		public Color endColor;

		public float frequency = 3f;
		public float smoothness = 1f;

		[SortingLayer]
		public string sortingLayer;
		public int sortingOrder;

		public bool setColors;

		LineRenderer line;
		float distance;
		
		bool destroing;

		Vector3 a;
		Vector3 b;

		float lastTime = -100;

		Vector3[] points;
		Utils.SmoothCurve smoothCurve;

		void Start()
		{	
			line = GetComponent<LineRenderer>();

			bendPoint = new Vector3[bend];
			// The two extra slots hold the fixed endpoints around the bend inner points.
			points = new Vector3[bend + 2];
			// smoothCurve is built over the points array, which Update refills each frame before
			// calling smoothCurve.Update.
			smoothCurve = new Utils.SmoothCurve(points, smoothness);


			// The vertex count is set once from the smoothed length, so bend and smoothness must
			// be final before Start.
			line.SetVertexCount(smoothCurve.curvedLength);
			if (setColors) line.SetColors (startColor, endColor);

			GetComponent< Renderer >().sortingLayerName = sortingLayer;
			line.sortingOrder = sortingOrder;	
		}

		void Update () 
		{		
			if(!end || !end.gameObject.activeSelf || !start || !start.gameObject.activeSelf)
			{
				StartCoroutine ("FadeOut");
			}

			if(!destroing)
			{
				a = start.position;
				b = end.position;
			}
			distance = (a - b).magnitude;

			// lastTime starts at -100 so offsets are drawn on the first frame; frequency 3 redraws
			// them about every 0.33 s.
			if (lastTime + (1 / frequency) < Time.time) 
			{
				lastTime = Time.time;

				for (int i = 0; i < bendPoint.Length; i++) {
					// Offsets fall within ±10% of the distance on the world x and y axes; for a 5
					// unit bolt, that is up to ±0.5.
					bendPoint [i] = new Vector3 ((2 * Random.value - 1) * 0.1f * distance, (2 * Random.value - 1) * 0.1f * distance);
				}
			}

			points [0] = a;
			for (int i = 1; i < bend + 1; i++) {
				// Inner point i sits at fraction i/(bend+1); with bend 2, that is 1/3 and 2/3 of
				// the way, plus its offset.
				points[i] = Vector3.Lerp(a,b,1f*i/(bend+1))+bendPoint[i-1];
			}
			points [bend + 1] = b;

			smoothCurve.Update();
			
			for(int i = 0; i < smoothCurve.curvedLength; i++)
			{
				line.SetPosition(i, smoothCurve.curvedPoints[i]);
			}
		}

		IEnumerator FadeOut()
		{
			if(destroing)
			{
				yield break;
			}
			destroing = true;
			var link = GetComponent<Animation>();
			link.Play ("LightningFadeOut");
			// The object is destroyed only after the fade clip stops playing.
			while(link.isPlaying)
			{
				yield return 0;
			}
			Destroy(gameObject);
		}
		
		public void Fade()
		{
			StartCoroutine (FadeOut ());
		}

		public static SmoothLightning Create(int bend, Transform start, Transform end)
		{
			// setColors false leaves the prefab's own colors.
			var lightning = ContentAssistant.main.GetItem<SmoothLightning>("SmoothLightning");
            lightning.bend = bend;
            lightning.start = start;
            lightning.end = end;
            lightning.setColors = false;
            return lightning;
		}

		public static SmoothLightning Create(int bend, Transform start, Transform end, Color color)
		{
			// One color is used for both ends of the line.
			var lightning = ContentAssistant.main.GetItem<SmoothLightning>("SmoothLightning");
			lightning.bend = bend;
			lightning.start = start;
			lightning.end = end;
			lightning.setColors = true;
			lightning.startColor = color;
			lightning.endColor = color;
            return lightning;
		}

		public static SmoothLightning Create(int bend, Transform start, Transform end, Color startColor, Color endColor)
		{
			var lightning = ContentAssistant.main.GetItem<SmoothLightning>("SmoothLightning");
			lightning.bend = bend;
			lightning.start = start;
			lightning.end = end;
			lightning.setColors = true;
			lightning.startColor = startColor;
			lightning.endColor = endColor;
            return lightning;
		}
	}
}
