/*
 * Draws a wavy line from one transform to another with a LineRenderer. Each frame the object is
 * placed at the start point and turned toward the end. The line's points are laid along the local
 * y axis with sideways offsets from a scrolling curve. The line fades in at creation. When either
 * end is gone or inactive, it fades out and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine
{
	public class SmoothLightning : MonoBehaviour
	{
		public Transform start;
		public Transform end;
		public int bend = 10;
		public Vector3[] bendPoint;	

		public Color startColor;
		public Color endColor;

		public float speed = 10;

		public AnimationCurve lineCurve;
		public AnimationCurve factorCurve;

		public float minLength=2f;

		public float fadeSpeed = 1f;
		public float moveSpeed = 5f;

		[SortingLayer]
		public string sortingLayer;
		public int sortingOrder;

		public bool setColors;

		LineRenderer line;
		float distance;
		
		bool destroing;

		Vector3 a;
		Vector3 b;

		float shift;

		void Awake()
		{	
			line = GetComponent<LineRenderer>();

			// The point array is sized from bend only here, so bend must be set before Awake.
			bendPoint = new Vector3[bend];
			line.SetVertexCount(bend);
			line.SetPositions(bendPoint);
			
			// Both alphas start at zero so Update can fade the line in.
			startColor.a = 0;
			endColor.a = 0;
			line.SetColors(startColor, endColor);

			line.sortingLayerName = sortingLayer;
			line.sortingOrder = sortingOrder;	

			// Length starts at 1 and eases toward the real distance, so a new bolt grows rather
			// than snapping to full length.
			distance = 1f;
		}

		void Update () 
		{		
			if(!end || !end.gameObject.activeSelf || !start || !start.gameObject.activeSelf)
			{
				// This runs every frame while an end is missing, but FadeOut exits at once after
				// the first call sets destroing.
				StartCoroutine ("FadeOut");
			}

			// Once fading, a and b stay frozen at their last values, so the line keeps drawing
			// even after the end transforms are destroyed.
			if(!destroing)
			{
				a = start.position;
				b = end.position;
			}

			var direction = b - a;
			distance = Mathf.Lerp(distance, direction.magnitude, Time.deltaTime * moveSpeed);
			
			// The 90 degrees are subtracted because the points run along local up; for example,
			// direction (1,0) gives -90, turning local up toward +x.
			float angleZ = Mathf.Atan2(direction.y ,direction.x) * Mathf.Rad2Deg - 90;
			
			var angles = transform.localEulerAngles;
			angles.z = angleZ;
			
			transform.position = new Vector3(a.x, a.y, 100);
			transform.localEulerAngles = angles;

			// shift scrolls the curve sample along the line and wraps into 0..1.
			shift += Time.deltaTime * speed;
			if(shift > 1f)
			{
				shift %= 1f;
			}
			// Bolts shorter than minLength get less sideways sway; for example, distance 1 with
			// minLength 2 gives half amplitude.
			float factor = Mathf.Clamp01(distance / minLength);
			for(int i=0;i<bend;i++)
			{
				// v runs from 0 to (bend-1)/bend, so with bend 10 the last point sits at 0.9 of
				// the distance.
				float v = 1f*i/bend;
				float x = shift + v;
				x %= 1;
				bendPoint[i] = new Vector3(lineCurve.Evaluate(x)*factor*this.factorCurve.Evaluate(v),v*distance);
			}

			if(startColor.a < 1 && !destroing)
			{
				// The chained assignment keeps both alphas equal as they rise.
				startColor.a = endColor.a += Time.deltaTime*fadeSpeed;
				line.SetColors(startColor, endColor);
			}
			
			line.SetPositions(bendPoint);
			
		}

		IEnumerator FadeOut()
		{
			if(destroing)
			{
				yield break;
			}
			destroing = true;
			// Alpha drops by fadeSpeed per second until it reaches 0.01 or below, then the object
			// is removed.
			while(startColor.a > 0.01f)
			{
				startColor.a = endColor.a -= Time.deltaTime*fadeSpeed;
				line.SetColors(startColor, endColor);
				yield return null;
			}
			Destroy(gameObject);
		}
		
		public void Fade()
		{
			StartCoroutine (FadeOut ());
		}

		public static SmoothLightning Create(Transform start, Transform end)
		{
			var lightning = ContentAssistant.main.GetItem<SmoothLightning>("SmoothLightning");
            lightning.start = start;
            lightning.end = end;
            lightning.transform.position = start.position;
            return lightning;
		}
	}
}
