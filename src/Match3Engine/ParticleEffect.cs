/*
 * Sets the particle renderer's sorting layer and order at start and, unless disabled, hands Kill
 * to InvokeHelper with the system's duration plus start lifetime multiplier, so the object is
 * destroyed after its particles finish.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ParticleEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem;
        [SerializeField] private ParticleSystemRenderer _renderer;
        
        [SortingLayer]
        public string sortingLayer;
        public int sortingOrder;

        public bool killAfterLifetime = true;
        
        private void Start()
        {
            _renderer.sortingLayerName = sortingLayer;
            _renderer.sortingOrder = sortingOrder;
            if (killAfterLifetime)
            {
                // For example, a duration of 2 and a multiplier of 1.5 give 3.5.
                InvokeHelper.Invoke(Kill, _particleSystem.main.duration + _particleSystem.main.startLifetimeMultiplier, false);
            }
        }

        private void Kill()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, filling both
        /// references from this object.
        /// </summary>
        private void Reset()
        {
            _particleSystem = GetComponent<ParticleSystem>();
            _renderer = _particleSystem.GetComponent<ParticleSystemRenderer>();
        }
    }
}
