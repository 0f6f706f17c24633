/*
 * A pooled particle effect that sends itself back to the session pool. The first spawn arranges
 * the push in Start and each later reuse does so in OnPoolExit, both through InvokeHelper.Invoke
 * with the particle system's main duration. Entering the pool stops the particles and deactivates
 * the object. A nested memento carries the world position and rotation.
 */
using UnityEngine;
using Match3Engine.Core.ObjectPool;
using Match3Engine.Core;
using Match3Engine.Memento;

namespace Match3Engine.ObjectPool
{
    /// <summary>
    /// Manager of particle effects. Objects should be created through the pool manager.
    /// Be carreful. This object is poolable monobehaviour
    /// </summary>
    public class AutoPushParticleEffect : MonoBehaviour, IPoolObject, IOriginator
    {
        #region inspector fields

        [SerializeField]
        private ParticleSystem particles;

        #endregion inspector fields
        
        /// <summary>
        /// Set in OnDestroy, so Destroy does not call Object.Destroy again on an object Unity has
        /// already destroyed.
        /// </summary>
        private bool _destroyed;

        private void Awake()
        {
            _destroyed = false;
        }

        private void Start()
        {
            PushOnFinish();
        }

        private void OnDestroy()
        {
            _destroyed = true;
        }

        public void OnPoolEnter()
        {
            // Stops the system and its children, then hides the object until the next pop.
            particles.Stop(true);
            gameObject.SetActive(false);
        }

        public void OnPoolExit()
        {
            gameObject.SetActive(true);
            particles.Play(true);
            PushOnFinish();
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
            state.Restore(this);
        }

        private void PushOnFinish()
        {
            InvokeHelper.Invoke(() => {
                // Pushes under the GameObject's name. PrefabCreator gives each instance its
                // prefab's name, which is the key PoolManager uses, and an unknown name makes Push
                // destroy the object instead.
                SessionAssistant.main.Pool.Push(name, this);
            }, particles.main.duration, false);
        }

        public class Memento : IMemento
        {
            public Vector3 position;
            public Quaternion rotation;
            
            public Memento() { }
            
            public Memento(AutoPushParticleEffect originator)
            {
                position = originator.transform.position;
                rotation = originator.transform.rotation;                
            }
            
            public void Restore(IOriginator originator)
            {
                // The cast throws if it is given an originator of another type.
                var orig = (AutoPushParticleEffect)originator;
                orig.transform.position = position;
                orig.transform.rotation = rotation;                
            }
        }
    }
}
