/*
 * Single attach point that parents a target to itself and tweens it to its own origin over one
 * second; Detach acts only on the transform last attached, unparenting it and tweening it to a
 * world position over one second.
 */
using DG.Tweening;
using UnityEngine;

namespace CharacterSystem.Attach
{
    public class AttachPoint : MonoBehaviour
    {
        public int id;

        protected Transform m_Target;
        public Ease ease = Ease.Linear;
        
        public AttachPoint()
        {
        }

        public void Attach(Transform target)
        {
            m_Target = target;
            target.SetParent(transform);

            target.DOLocalMove(Vector3.zero, 1).SetEase(ease);
        }

        public void Detach(Transform target, Vector3 position)
        {
            if (m_Target == target)
            {
                m_Target.SetParent(null);
                m_Target.DOMove(position, 1).SetEase(ease);
            }
        }
    }
}
