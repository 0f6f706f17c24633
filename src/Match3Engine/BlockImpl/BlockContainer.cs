/*
 * A chip container that, on insert, unfocuses the chip, adds its art to the block's art root and
 * swaps in a fixed content scale. On extract it undoes each step and focuses the chip again. The
 * original scale and defScale are cached in single fields, so extraction restores the values saved
 * by the most recent insert.
 */
using UnityEngine;

namespace Match3Engine.BlockImpl
{
    public class BlockContainer : Core.Container<Chip>
    {
        [SerializeField] private ArtRootComposite _artRoot;
        [SerializeField] private Vector3 _contentScale;
        private Vector3 _cacheContentScale;
        private Vector3 _cacheContentDefScale;

        protected override void OnInsertHandler(Chip content)
        {
            base.OnInsertHandler(content);
            content.OnUnfocused();
            _artRoot.compositeList.Add(content.artRootComponent);
            _cacheContentScale = content.transform.localScale;
            _cacheContentDefScale = content.defScale;
            content.defScale = _contentScale;
            content.transform.localScale = _contentScale;
        }

        protected override void OnExtractHandler(Chip content)
        {
            base.OnExtractHandler(content);
            _artRoot.compositeList.Remove(content.artRootComponent);
            content.transform.localScale = _cacheContentScale;
            content.defScale = _cacheContentDefScale;
            content.OnFocused();
        }
    }
}
