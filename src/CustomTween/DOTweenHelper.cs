/*
 * Asset holding a list of named animation sets; Play finds one by id and runs it on the given
 * targets.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CustomTween
{
    [CreateAssetMenu(menuName = "Scriptable Objects/DOTweenHelper")]
    public class DOTweenHelper : ScriptableObject
    {
        public List<DOTweenAnimationSet> sets = new List<DOTweenAnimationSet>();

        public Tween Play(Transform targetTransform, Vector3 startPoint, Vector3 endPoint, string id, Graphic targetGraphic = null, CanvasGroup targetCanvasGroup = null, SpriteRenderer targetRenderer = null, float duration = -1f)
        {
            DOTweenAnimationSet set = sets.Find(x => x.id == id);
            // An unknown id yields the default struct, so Play returns null, as it does for a set
            // equal to default; callers chaining on the tween must handle null.
            return set.Equals(default(DOTweenAnimationSet)) ? null : set.DOPlay(targetTransform, startPoint, endPoint, targetGraphic, targetCanvasGroup, targetRenderer, duration);
        }
    }
}
