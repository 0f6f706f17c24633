/*
 * A poolable particle effect whose owner must push it back to the pool. Entering and leaving the
 * pool only deactivate and reactivate the GameObject. It saves world position and rotation in a
 * nested memento and restores them on SetState.
 */
using UnityEngine;
using Match3Engine.Core.ObjectPool;
using Match3Engine.Memento;

namespace Match3Engine.ObjectPool
{
    /// <summary>
    /// Poolable particle group that has to be pushed back to the pool manually.
    /// </summary>
    public class ManualPushParticleEffect : MonoBehaviour, IPoolObject, IOriginator
    {
        #region inspector fields

        [SerializeField]
        private ParticleSystem particles;

        #endregion inspector fields

        /// <summary>
        /// Set in OnDestroy, so Destroy skips an object Unity has already destroyed.
        /// </summary>
        private bool _destroyed;

        private void Awake()
        {
            _destroyed = false;
        }

        private void OnDestroy()
        {
            _destroyed = true;
        }

        public void OnPoolEnter()
        {
            gameObject.SetActive(false);
        }
        public void OnPoolExit()
        {
            // Only toggles the GameObject; the particles themselves are not started or stopped
            // here.
            gameObject.SetActive(true);
        }

        public void Destroy()
        {
            if (!_destroyed)
            {
                Destroy(gameObject);
            }
        }

        public IMemento GetState()
        {
            return new Memento(this);
        }

        public void SetState(IMemento state)
        {
            // Hands the work to the memento, which casts back to this type and copies the saved
            // pose.
            state.Restore(this);
        }
        
        public class Memento : IMemento
        {
            public Vector3 position;
            public Quaternion rotation;
            
            public Memento() { }
            
            public Memento(ManualPushParticleEffect originator)
            {
                position = originator.transform.position;
                rotation = originator.transform.rotation;                
            }
            
            public void Restore(IOriginator originator)
            {
                var orig = (ManualPushParticleEffect)originator;
                orig.transform.position = position;
                orig.transform.rotation = rotation;                
            }
        }
    }
}
