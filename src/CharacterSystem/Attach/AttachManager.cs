/*
 * Parents a transform to one of a list of attach points and moves it to a local offset, or
 * unparents it and moves it to a world position. A positive speed is used as a DOTween duration in
 * seconds for an eased move; zero or less places the transform at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace CharacterSystem.Attach
{
    public class AttachManager : MonoBehaviour
    {
        public List<Transform> points;


        public AttachManager()
        {
        }

        public void Attach(int index, Transform target, Vector3 localPosition, float speed, Ease ease = Ease.Linear)
        {
            Transform point = points[index];

            if (point == null)
            {
                Debug.LogError("Not find Attach point index = " + index);
                return;
            }

            // SetParent keeps world position by default, so the local tween starts from where the
            // target already was.
            target.SetParent(point);

            if (speed > 0)            
                target.DOLocalMove(localPosition, speed).SetEase(ease);
            else
                target.transform.localPosition = localPosition;            
        }

        public void Detach(Transform target, Vector3 worldPosition, float speed, Ease ease = Ease.Linear)
        {
            target.SetParent(null);

            if(speed > 0)            
                target.DOMove(worldPosition, speed).SetEase(ease);
            else
                target.transform.position = worldPosition;            
        }
    }
}
