/*
 * Shows a UIFUEMaskController cut-out over a root RectTransform by copying serialized mask
 * properties, then fading and shrinking it in parallel with a DOTween sequence. HideMask fades it
 * out and deactivates the object. When the show completes, it can spawn an AdditionalItem under
 * root and then raises onComplete.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Match3Engine.FUE;

public class FUEShowMaskAction : MonoBehaviour 
{
	public UIFUEMaskController mask;
	public FUEMaskProperties data;

	public float fromScale = 2;
	public float toScale = 1;
	public float fromOpacity;
	public float toOpacity = 1;
	public float duration = 1;
	public float hideDuration = 0.33f;
	public RectTransform root;
	public AdditionalItem additionalItemTemplate;

	public UnityEvent onComplete;
	public bool showOnStart = true;


	private void Start()
	{
		if(showOnStart)
			ShowMask();
	}

	

	[ContextMenu("ShowMask")]
	public void ShowMask()
	{
		mask.maskProperties = new FUEMaskProperties(data); 

		// A copy whose isOn is false leaves the object's active state unchanged and starts no
		// tweens.
		if(!mask.maskProperties.isOn)
		{
		 	return;
		}
		gameObject.SetActive(true);

		mask.maskProperties.position = root.position;
		

		mask.SetProperties();

		Sequence sequence = DOTween.Sequence();
		if(fromOpacity != toOpacity)
		{
			float opacity = fromOpacity;
			Color color = mask.innerImage.color;
			color.a = opacity;
			mask.innerImage.color = color;
            mask.outImage.color = color;
			// The setter takes RGB from innerImage and changes only alpha, so outImage ends up
			// with innerImage's RGB.
			sequence.Join(DOTween.To(() => opacity, x => { opacity = x; 
				color = mask.innerImage.color;
				color.a = opacity;
				mask.innerImage.color = color;
				mask.outImage.color = color;
                }, toOpacity, duration));
		}
		
		
		if(fromScale != toScale)
		{
			float scale = fromScale;
			// Scale is applied uniformly to x and y and pushed to the mask on every step.
			sequence.Join(DOTween.To(() => scale, x => { scale = x; mask.maskProperties.scale.x = mask.maskProperties.scale.y = scale; mask.SetProperties(); }, toScale, duration));
		}

		root.sizeDelta = data.size;

		sequence.OnComplete(() => 
		{
			if(additionalItemTemplate)
			{
				
				additionalItemTemplate.CreateItem(root);
			}
			
			EventHelper.SafeCall(onComplete);
		});
		sequence.Play();
	}

	public void HideMask()
	{
		Sequence sequence = DOTween.Sequence();
		// Fades from whatever alpha innerImage has now, so a half-shown mask fades out from that
		// value.
		float opacity = mask.innerImage.color.a;
		sequence.Join(DOTween.To(() => opacity, x => { opacity = x; 
			Color color = mask.innerImage.color;
			color.a = opacity;
			mask.innerImage.color = color;
            mask.outImage.color = color;
            }, 0, hideDuration));
		sequence.OnComplete(() => 
		{
			gameObject.SetActive(false);
		});
		sequence.Play();
	}
}
