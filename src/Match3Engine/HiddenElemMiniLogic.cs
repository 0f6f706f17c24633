/*
 * Frees gnomes hidden under jelly and hands them to the level's collect logic. While both this
 * logic and the session are playing, each change in the jelly count triggers a scan of every
 * cached gnome's cell rectangle. A gnome with no jelly left in its rectangle is crushed and
 * collected. Once the collected count reaches the number of gnomes found at Initialize, a routine
 * waits until no gnomes remain cached and then asks the level logic to check completion.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class HiddenElemMiniLogic : LevelMiniLogic
    {
        public override bool IsComplete
        {
            get { return !FieldAssistant.main.HasCachedItems(typeof(Gnome)); }
        }

        public int CollectedCount
        {
            get { return _collectedCount; }
        }

        public int NeedCollectCount
        {
            get { return _needCount; }
        }

        private int _prevJelliesCount;
        private int _collectedCount;
        private int _needCount;
        protected int _prevMovesCount = -1;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            // With no gnomes the need count stays zero, so the first playing Update starts the
            // finish routine.
            if (!FieldAssistant.main.HasCachedItems(typeof(Gnome)))
                return;
            _needCount = FieldAssistant.main.GetCachedItems(typeof(Gnome)).Count;
            _collectedCount = 0;
            _prevJelliesCount = 0;
        }

        public override void ResetAll()
        {
            base.ResetAll();
            _prevMovesCount = -1;
            _prevJelliesCount = 0;
            _collectedCount = 0;
            _needCount = 0;
        }

        protected void Update()
        {
            if (IsPlaying && SessionAssistant.IsPlaying)
            {
                _prevMovesCount = SessionAssistant.MovesCount;
                if (_collectedCount >= _needCount)
                {
                    StartCoroutine(FinishRoutine());
                    return;
                }

                int temp = FieldAssistant.main.GetCachedItemsCount(typeof(Jelly));
                // The stored count starts at zero, so the first frame with any jelly on the field
                // triggers a scan.
                if (temp != _prevJelliesCount)
                {
                    _prevJelliesCount = temp;
                    // Loops over a copied array, so removing collected gnomes from the cache
                    // cannot disturb the loop.
                    foreach (Gnome gnome in FieldAssistant.main.GetCachedItems(typeof(Gnome)).ToArray())
                    {
                        bool haveJelly = false;
                        // Both bounds are inclusive, and the search stops at the first jelly
                        // found.
                        for (int i = gnome.startX; i <= gnome.endX; i++)
                        {
                            for (int j = gnome.startY; j <= gnome.endY; j++)
                            {
                                if (FieldAssistant.main.GetJelly(i, j))
                                {
                                    haveJelly = true;
                                    break;
                                }
                            }
                            if (haveJelly)
                                break;
                        }
                        if (!haveJelly)
                        {
                            gnome.Crush(false);
                            CollectGnome(gnome);
                        }
                    }
                }
            }
        }

        private void CollectGnome(Gnome gnome)
        {
            if (gnome == null)
                return;
            FieldAssistant.main.RemoveCachedItem(gnome);
            _collectedCount++;
            LevelLogic main = SessionAssistant.logic;
            CollectItemData collectItemData = new CollectItemData();
            collectItemData.id = 11;
            collectItemData.item = gnome.transform;
            // Scale by gnome size: 1 gives 0.24, 2 gives 0.16, 3 gives 0.13, and any other size
            // gives 0.48.
            collectItemData.upScale = gnome.size == 1 ? 0.24f : (gnome.size == 2 ? 0.16f : (gnome.size == 3 ? 0.13f : 0.48f));
            // If the level logic does not take the item, the gnome component is destroyed here
            // instead.
            if (!main.Collect(collectItemData))
                Destroy(gnome);
        }

        private IEnumerator FinishRoutine()
        {
            _playing = false;
            // Polls once per frame until no gnomes remain cached.
            while (!IsComplete)
                yield return 0;
            SessionAssistant.logic.CheckComplete();
        }
    }
}
