/*
 * Base overlay view. Show and Hide switch its GameObject on and off, and subclasses extend Show
 * and call the base.
 */
using System;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    public class UIOverlayItem : MonoBehaviour
    {
        [NonSerialized]
        public int x;
        [NonSerialized]
        public int y;

        public virtual void Show(OverlayItem item, Match3Level.CellData data)
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
