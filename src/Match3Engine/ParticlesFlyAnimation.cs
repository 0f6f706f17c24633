/*
 * Plays a particle object's flight to a target as one DOTween sequence. It runs a short random
 * punch away from its spot, then a curved flight with a scale change, then a final scale step. It
 * returns the sequence length so the caller knows how long the effect lasts.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
	public class ParticlesFlyAnimation : FlyAnimation
	{
		[SerializeField]
		private Transform _transform;
		[SerializeField]
		private Renderer _renderer;

		//settings
		[SerializeField]
		private AnimationCurve _flyXCurve;
		[SerializeField]
		private AnimationCurve _flyYCurve;
		[SerializeField]
		private AnimationCurve _flyScaleCurve;

		[SerializeField]
		private float _punchDuration = 0.2f;
		[SerializeField]
		private Vector3 _punchScale = Vector3.one;

		[SerializeField]
		private float _flySpeed = 8;
		[SerializeField]
		private Vector3 _finishFlyScale = Vector3.one;

		[SerializeField]
		private float _hideDuration = 0.4f;
		[SerializeField]
		private Vector3 _finishHideScale = Vector3.one;

		public override float FlyTo (Vector3 targetPosition, Vector3 scale, float timeScale = 1)
		{
			// Random.Range with int arguments gives a whole-number angle from -20 to 19, which is
			// passed with Vector3.down to Utils.Rotate2DVec.
			var punchVector = 
				Utils.Rotate2DVec (Vector3.down, Random.Range (-20, 20));
			var punchAnimation = 
				_transform.DOMove(_transform.position + punchVector, _punchDuration)
				.SetEase (Ease.OutCirc);
			var punchScaleAnimation = 
				_transform.DOScale (_punchScale, _punchDuration)
				.SetEase(Ease.OutCirc);
			// Flight time is distance over speed, cut by a random 0.8 to 1 factor; for example, 4
			// units at speed 8 is 0.5 s, so 0.4 to 0.5 s.
			float flyDuration = 
				Vector3.Distance(_transform.position, targetPosition) / _flySpeed * Random.Range(0.8f, 1f);
			var xMove = 
				_transform.DOMoveX (targetPosition.x, flyDuration)
				.SetEase (_flyXCurve);
			var yMove = 
				_transform.DOMoveY (targetPosition.y, flyDuration)
				.SetEase (_flyYCurve);
			var scaleAnimation = 
				_transform.DOScale (_finishFlyScale, flyDuration)
				.SetEase (_flyScaleCurve);
			var hideAnimation = _transform.DOScale (_finishHideScale, _hideDuration);
			Sequence seq = DOTween.Sequence ();
			// Append starts a step after everything before it, and Join runs a tween alongside the
			// last appended one, so punch and fly each move and scale together.
			seq.Append (punchAnimation); seq.Join (punchScaleAnimation);
			seq.Append (xMove); seq.Join (yMove); seq.Join (scaleAnimation);
			seq.Append (hideAnimation);
			// For example, 0.2 s punch, 0.5 s flight and 0.4 s hide give 1.1 s.
			return seq.Duration ();
		}
	}
}
