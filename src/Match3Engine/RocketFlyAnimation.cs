/*
 * Flies a rocket to a point along separate x and y ease curves, with a scale punch and a quick
 * random tilt. A timed explosion shows a particle effect, fades the sprite and destroys the
 * rocket.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
	public class RocketFlyAnimation : FlyAnimation
	{
		public AnimationCurve FlyCurveX;
		public AnimationCurve FlyCurveY;
		public AnimationCurve FlyCurveZ;
		public ParticleSystem ExplosionParticle;

		public float FlySpeed = 10;

		public override float FlyTo (Vector3 pos, Vector3 scale, float timeScale = 1)
		{
			// For example, 5 units at speed 10 is 0.5 s, scaled by a random 0.9 to 1.
			float flyDuration = Vector3.Distance(transform.position, pos) / FlySpeed * Random.Range(0.9f, 1f);

			Sequence seq = DOTween.Sequence ();

			var xMove = transform.DOMoveX (pos.x, flyDuration).SetEase (FlyCurveX);
			var yMove = transform.DOMoveY (pos.y, flyDuration).SetEase (FlyCurveY);
			// DOPunchScale swells the rocket by half and returns to its original scale over the
			// whole flight.
			var scaleAnimation = transform.DOPunchScale (Vector3.one * 0.5f, flyDuration, 1, 0.2f).SetEase (Ease.Linear);
			// Turns the rocket to a random z angle from 0 to 180 degrees within 0.1 s; it is
			// joined to the flight, so it does not lengthen the sequence unless the flight is
			// shorter.
			var rotateAnimation = transform.DORotate (Vector3.forward * Random.value * 180, 0.1f).SetEase(Ease.Linear);

			seq.Append (xMove);
			seq.Join (yMove);
			seq.Join (scaleAnimation);
			seq.Join (rotateAnimation);

			// The explosion starts 0.3 s before the flight ends, and the returned time runs 0.3 s
			// past it, a 0.6 s spread around arrival.
			Invoke ("Explode", seq.Duration () - 0.3f);

			
			return seq.Duration () + 0.3f;
		}

		void Explode()
		{
			ExplosionParticle.gameObject.SetActive (true);
			var color = GetComponentInChildren<SpriteRenderer> ();
			color.DOColor (new Color (1, 1, 1, 0), 0.5f);
			// Destroys the rocket only once the explosion particles can have finished, with the
			// same duration plus start lifetime rule as ParticleEffectBase.
			Destroy (gameObject, ExplosionParticle.duration + ExplosionParticle.startLifetime);
		}
	}
}
