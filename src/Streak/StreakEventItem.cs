/*
 * Holds a win-streak level from 0 to MaxLevel, saved in the event's progress field. The event
 * counts as active only when the loaded match-3 type and level key match an entry in match3Data.
 * OnLevelComplete raises the level and flags a popup, which UpdateEvent shows in a matching level
 * once GameController reports a nonzero winning streak. GetReward maps the level to a reward child
 * pack by Level thresholds. On load after a match-3 session, a match3Data key equal to the cached
 * progress key resets the streak through StreavelraNixTaskLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using Match3Engine;
using Products;
using UnityEngine;

namespace Streak {
    [CreateAssetMenu(menuName = "SpecialEvent/StreakEvent")]
    public class StreakEventItem : InGameEvents.SpecialEventItem {
        public int MaxLevel = 3;

        [NonSerialized]
        protected int m_CurrentLevel;

        public int CurrentLevel {
            get => m_CurrentLevel;
            set {
                // Values above MaxLevel are ignored and the level is kept; there is no lower
                // bound.
                if (value <= MaxLevel) {
                    m_CurrentLevel = value;
                }
            }
        }

        private bool        _shouldOpenPopup;
        public  List<Match3EventData> match3Data = new();
        public  NestedProductsPackWithLevel reward;

        public override void Init() { base.Init(); }

        public bool IsActive
            => match3Data.FindIndex(x
                    => x.type == LevelLoadController.Match3Type && x.key == LevelLoadController.LevelKey)
                != -1;

        public override void Load(EventData.SEvent sEventData) {
            base.Load(sEventData);
            CurrentLevel = sEventData.progress;

            // Returning from a match-3 level whose key equals the cached mk counts as leaving that
            // level, so the streak is lost.
            if (MonoSingleton<GameController>.Instance.wasLoadedFromMatch3) {
                foreach (var t in match3Data) {
                    var key = t.key;
                    var userProgressMk =
                        GlobalStorageController.Instance.LocalStorage
                            .CachedUserProgress.progressData.mk;
                    if (key == userProgressMk) {
                        this.GetPart<StreavelraNixTaskLogic>().LoseLevel(this);
                        break;
                    }
                }
            }
        }

        public override void Save(EventData.SEvent sEventData) {
            base.Save(sEventData);
            sEventData.progress = CurrentLevel;
        }

        public BaseProductsPack GetReward() {
            // The highest-Level pack wins once it is reached. Otherwise consecutive packs are
            // paired, which assumes ChildPacks is sorted by Level. With Levels 1, 2 and 3, level 2
            // returns the Level-2 pack and level 0 returns null.
            var maxPack = reward.ChildPacks.Find(x => x.Level == reward.ChildPacks.Max(y => y.Level));
            if (maxPack && CurrentLevel >= maxPack.Level) {return maxPack;}

            for (var i = 0; i < reward.ChildPacks.Count - 1; i++) {
                var rewardPack     = reward.ChildPacks[i];
                var nextRewardPack = reward.ChildPacks[i + 1];
                if (CurrentLevel >= rewardPack.Level && CurrentLevel < nextRewardPack.Level) {
                    return rewardPack;
                }
            }

            return null;
        }

        public override void UpdateEvent() {
            base.UpdateEvent();
            var match3Type = Match3Engine.LevelLoadController.Match3Type;
            var levelKey   = Match3Engine.LevelLoadController.LevelKey;
            // Opens the popup at most once per completion, and only inside a level listed in
            // match3Data.
            for (int i = 0; i < match3Data.Count; i++) {
                var data = match3Data[i];
                if (data.key == levelKey && data.type == match3Type) {
                    var show = MonoSingleton<GameController>.Instance
                                                            .GetWinningStreakValue() != 0;
                    if (show && _shouldOpenPopup) {
                        ShowPopup();
                        _shouldOpenPopup = false;
                    }

                    return;
                }
            }
        }

        public void OnLevelComplete() {
            // At MaxLevel, neither the level nor the popup flag changes.
            if (CurrentLevel < MaxLevel) {
                CurrentLevel += 1;
                _shouldOpenPopup = true;
            }
        }
    }
}
