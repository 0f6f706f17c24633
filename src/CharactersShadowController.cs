/*
 * Draws character shadows as particles of one particle system. Characters register ParticleData
 * entries, and every frame Update copies each entry's position, rotation, scale and colour into a
 * shared particle buffer and hands that buffer to the system. The static instance is set in Awake,
 * so registration has to happen after this component has woken.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharactersShadowController : MonoBehaviour
{
    public static CharactersShadowController instance;

    private const int MAX_PARTICLES = 100;
    public const float SHADOW_SIZE = 1.28f;

    public new ParticleSystem particleSystem;

    /// <summary>
    /// The buffer is fixed at MAX_PARTICLES, so the number of registered targets has to stay within
    /// 100.
    /// </summary>
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[MAX_PARTICLES];
    List<ParticleData> targets = new List<ParticleData>();

    int targetsCount = 0;

    void Awake()
    {
        instance = this;

        ParticleSystem.MainModule main = particleSystem.main;
        main.maxParticles = MAX_PARTICLES;
    }

    void SetData()
    {
        targetsCount = targets.Count;

        for (int i = 0; i < targetsCount; i++)
        {
            // Slot i always mirrors target i, so removing a target shifts every later target down
            // one slot.
            targets[i].GetParticle(ref particles[i]);
        }
    }

    void Update()
    {
        SetData();

        particleSystem.SetParticles(particles, targetsCount);
    }

    public void AddParticle(ParticleData particle)
    {
        targets.Add(particle);
    }

    public void RemoveParticle(ParticleData particle)
    {
        targets.Remove(particle);
    }

    public class ParticleData
    {
        public Transform _transform;
        public Vector3 _scale;
        public Color32 _color;

        public ParticleData(Transform transform, Vector3 scale, Color32 color)
        {
            _transform = transform;
            // The scale is stored pre-multiplied: a scale of (1, 1, 1) becomes (1.28, 1.28, 1.28).
            _scale = scale * SHADOW_SIZE;
            _color = color;
        }

        public void GetParticle(ref ParticleSystem.Particle particle)
        {
            // A missing or destroyed transform leaves the slot holding the values it was given
            // earlier.
            if(_transform == null)
            {
                return;
            }

            particle.position = _transform.position;
            // The rotation is the transform's Euler angles negated on each axis.
            particle.rotation3D = _transform.eulerAngles * -1;
            particle.startSize3D = _scale;
            particle.startColor = _color;
        }
    }
}
