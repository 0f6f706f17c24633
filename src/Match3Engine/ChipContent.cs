/*
 * Wraps a chip inside a content layer. SetContent puts the chip under this object, adds its art
 * root to the local art composite, and swaps its scale for the configured content scale while
 * caching the old values. Passing null detaches the held chip again. Attack never hits the chip
 * itself; it destroys the parent composite, whose teardown calls Destroy here. Destroy restores
 * the cached scales and hands the chip back to the owning ground's slot.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Match3Engine
{
    public class ChipContent : ContentItem
    {
        [SerializeField] private ArtRootComposite _artRoot;

        [SerializeField] private Vector3 _contentScale;

        private Chip _chip;
        /// <summary>
        /// Scale and default scale the chip had before it was wrapped, so Destroy can restore both.
        /// </summary>
        private Vector3 _cacheContentScale, _cacheContentDefScale;

        public override Core.ArtRootComponent ArtRoot => _artRoot;

        public void SetContent(Chip chip)
        {
            if (chip != null)
            {
                _artRoot.compositeList.Add(chip.artRootComponent);
                chip.animController.Stop();

                _cacheContentScale = chip.transform.localScale;
                _cacheContentDefScale = chip.defScale;

                chip.defScale = _contentScale;
                chip.transform.localScale = _contentScale;

                chip.transform.SetParent(transform, false);
                chip.transform.localPosition = Vector3.zero;

                chip.OnUnfocused();
            }
            else
            {
                // A null argument releases the previously held chip. Its art root is taken out so
                // this composite stops driving its rendering.
                _chip.transform.SetParent(null, false);
                _artRoot.compositeList.Remove(_chip.artRootComponent);
            }

            _chip = chip;
        }

        public override bool Attack()
        {
            GetParent().Destroy();
            return true;
        }

        public override void Destroy()
        {
            // Scales are restored before SetChip so the chip goes back to the field at its own
            // size.
            _artRoot.compositeList.Remove(_chip.artRootComponent);
            _chip.transform.localScale = _cacheContentScale;
            _chip.defScale = _cacheContentDefScale;
            GetParent().GetSlot().SetChip(_chip);
            base.Destroy();
            _chip = null;
        }
    }
}
