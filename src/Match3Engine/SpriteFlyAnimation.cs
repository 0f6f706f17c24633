/*
 * Flies a sprite to a target with a DOTween sequence configured by a FlyAnimationSettings asset.
 * It runs an optional punch, then a curved flight with scaling, then a shrink that runs alongside
 * a fade to transparent. It returns the total length for the caller to wait on.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
	public class SpriteFlyAnimation : FlyAnimation
	{
		[SerializeField]
		private Transform _transform;
		[SerializeField]
		private SpriteRenderer _renderer;

		//settings
		[SerializeField]
		protected FlyAnimationSettings settings;

		public override float FlyTo (Vector3 targetPosition, Vector3 scale, float timeScale = 1)
		{
			// The punch direction comes from settings and is tilted by a random whole-number angle
			// from -20 to 19.
			var punchVector = Utils.Rotate2DVec (settings.punchDirection, Random.Range (-20, 20));
			var punchAnimation = 
				_transform.DOMove(_transform.position + punchVector, settings.punchDuration)
				.SetEase (Ease.OutCirc);
			var punchScaleAnimation = 
				_transform.DOScale (settings.punchScale, settings.punchDuration)
				.SetEase (Ease.OutCirc);
			// For example, 6 units at flySpeed 10 gives 0.6 s, scaled by a random 0.8 to 1.
			float flyDuration = 
				Vector3.Distance(_transform.position, targetPosition) / settings.flySpeed * Random.Range(0.8f, 1f);
			var xMove = 
				_transform.DOMoveX (targetPosition.x, flyDuration)
				.SetEase (settings.flyXCurve);
			var yMove = 
				_transform.DOMoveY (targetPosition.y, flyDuration)
				.SetEase (settings.flyYCurve);
			var scaleAnimation = 
				_transform.DOScale (settings.finishFlyScale, flyDuration)
				.SetEase (settings.flyScaleCurve);
			var hideAnimation = _transform.DOScale (settings.finishHideScale, settings.hideDuration);
			var colorAnimation = _renderer.DOColor (new Color (1, 1, 1, 0), settings.hideDuration).SetEase(Ease.Linear);

			Sequence seq = DOTween.Sequence ();

			// A zero punchDirection leaves both punch tweens out of the sequence, so the flight
			// starts at once and the returned time does not include punchDuration.
			if (settings.punchDirection != Vector3.zero) {
				seq.Append (punchAnimation);
				seq.Join (punchScaleAnimation);
			}

			seq.Append (xMove); 
			seq.Join (yMove); 
			seq.Join (scaleAnimation);
			seq.Append (hideAnimation);
			// Fading the color to white with zero alpha while it shrinks makes the sprite vanish
			// as the sequence ends.
			seq.Join (colorAnimation);
			return seq.Duration ();
		}
	}
}
