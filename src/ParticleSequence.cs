/*
 * While enabled, emits single particles in a repeating timed sequence. Each part waits its delay,
 * then emits one particle per entry at that entry's position and color. After the last part the
 * coroutine wraps back to the first and runs until disabled. Enabling it again restarts from the
 * first part.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ParticleSequence : MonoBehaviour
{
    [System.Serializable]
    public class EmitParams
    {
        [DropProperty(DropPropertyAttribute.Type.LocalPosition)]
        public Vector3 position;
        public Color color;

        /// <summary>
        /// Reused on every Get call; the struct is returned as a copy with only position and start
        /// color overwritten.
        /// </summary>
        private ParticleSystem.EmitParams param;

        public ParticleSystem.EmitParams Get()
        {
            param.position = position;
            param.startColor = color;
            return param;
        }
    }

    [System.Serializable]
    public class SequencePart
    {
        public List<EmitParams> emitParams;
        public float delay = .5f;
    }

    public ParticleSystem particleSystem;
    public List<SequencePart> sequence = new List<SequencePart>();

    private Sequence tweenerSequence;

    private void OnEnable()
    {
        StartCoroutine(Emit());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator Emit()
    {
        // The index is advanced by hand so it can wrap to 0; with an empty sequence the loop body
        // never runs.
        for (var i = 0; i < sequence.Count;)
        {
            yield return new WaitForSeconds(sequence[i].delay);
            for (var j = 0; j < sequence[i].emitParams.Count; j++)
            {
                particleSystem.Emit(sequence[i].emitParams[j].Get(), 1);
            }

            i++;
            if (i >= sequence.Count)
            {
                i = 0;
            }
        }
    }
}
