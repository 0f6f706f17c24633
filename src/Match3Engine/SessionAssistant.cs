/*
 * Runs one match-3 play session through a single shared instance. StartSession creates a fresh
 * CollectLevelLogic and registers the task logics that receive level events. It then starts the
 * tutorial, bought-booster, shuffle/hint and auto-match coroutines, and EndSession tears them down
 * again. Integer busy counters (animate, matching, gravity, processing) together with isPlaying
 * are read by the CanI* gates, so coroutines wait until the board is idle before acting. Each
 * EventCount change hides the current hint and lets the shuffle loop re-inspect the board, while
 * FindMoves scores every adjacent swap by trial-swapping chips and asking both slots for a match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Abilities;
using Match3Engine.Core.EventSystem;
using Match3Engine.Extension;
using Match3Engine.FUE;
using Match3Engine.Logic.FieldAnalyzing;
using Match3Engine.Logic.FieldAnalyzing.Common;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine
{
    public class SessionAssistant : MonoBehaviour
    { 
        /// <summary>
        /// Assigned in Awake, so the last instance to wake is the one every static member here
        /// works through.
        /// </summary>
        public static SessionAssistant main;
        /// <summary>
        /// Level logic of the current session. StartSession replaces it and Reset destroys it. The
        /// static properties below read through it and return 0 while it is null.
        /// </summary>
        public static LevelLogic logic;

        /// <summary>
        /// Busy counters read by the CanI* gates. A nonzero value blocks every gate that lists that
        /// counter, and Reset zeroes all of them.
        /// </summary>
        [HideInInspector]
        public int animate;
        [HideInInspector]
        public int matching;
        [HideInInspector]
        public int gravity;
        [HideInInspector]
        public int processing;
        [HideInInspector]
        public int changes;
        [HideInInspector]
        public int collapsing;
        /// <summary>
        /// Last id handed out by GetMovementID. Reset sets it back to 0, so ids count up again from
        /// 1.
        /// </summary>
        [HideInInspector]
        public int lastMovementId;
        /// <summary>
        /// Cleared by PauseSession, EndSession and for the length of Shuffle. Every CanI* gate
        /// requires it, so clearing it stops auto-matching and hints until it is set again.
        /// </summary>
        [HideInInspector]
        public bool isPlaying;

        /// <summary>
        /// When false, ShuffleRoutine skips the hint wait entirely, so no hint is ever shown.
        /// </summary>
        [HideInInspector]
        public bool showHint = true;

        

        /// <summary>
        /// Raised by the EventCount setter on every assignment. Awake subscribes
        /// OnEventChangedReact to it, so each board event interrupts or hides the hint.
        /// </summary>
        public static event Action OnEventCountWasChanged;
        /// <summary>
        /// Carries the previous and the new move count. StartSession subscribes MovesChanged to
        /// forward it to IMovesHandler listeners, and EndSession removes that subscription.
        /// </summary>
        public static event Action<int, int> OnMovesCountWasChanged;
        public static event Action<float, float> OnTimeLeftWasChanged;

        /// <summary>
        /// Static lifecycle events, raised in turn from StartSession, Shuffle,
        /// ReplaceChipsToPowerups and EndSession.
        /// </summary>
        public static event Action OnSessionStart;
        public static event Action OnShuffle;
        public static event Action OnSetBoughtBoosters;
        public static event Action OnEndSession;

        public ObjectPool.PoolManager pool;
        public ObjectPool.PoolManager Pool => pool;

        private bool isInit;
        /// <summary>
        /// Hint currently on display, kept so that HideHintTrue can undo it. It is null while no
        /// hint is shown.
        /// </summary>
        private Logic.FieldAnalyzing.Hint.Hint _hint;

        /// <summary>
        /// Created in Awake. It supplies the deadlock check used before shuffling and the hint
        /// search.
        /// </summary>
        private FieldAnalyzer fieldAnalyzer;

        /// <summary>
        /// Ends the hint wait loop in ShuffleRoutine. OnEventChangedReact sets it when the board
        /// changes, and the loop sets it itself once the hint is shown.
        /// </summary>
        private bool _hintBreak;

        /// <summary>
        /// Bought-booster flags recorded by SetBoostersCoroutine and consumed by
        /// ReplaceChipsToPowerups, which clears each flag after handling it.
        /// </summary>
        private bool TwoBombsSelected;
        private bool RainbowSelected;
        private bool RainbowAndPowerupSelected;

        /// <summary>
        /// The getter tolerates a missing logic, but the setter writes to logic directly, so it may
        /// only be assigned during a session. The event fires only for a new value: assigning 12
        /// when the count is already 12 does nothing.
        /// </summary>
        public static int MovesCount
        {
            get { return logic != null ? logic.MovesCount : 0; }
            set
            {
                if (logic.MovesCount != value)
                {
                    var prevMoves = logic.MovesCount;
                    logic.MovesCount = value;
                    OnMovesCountWasChanged.SafeCall(prevMoves, value);
                }
            }
        }

        /// <summary>
        /// Unlike MovesCount, the setter raises its event on every assignment, even when the value
        /// is unchanged. EventCount++ in MatchSolution and in Shuffle therefore always reaches
        /// OnEventChangedReact.
        /// </summary>
        public static int EventCount
        {
            get { return logic != null ? logic.EventCount : 0; }
            set
            {
                logic.EventCount = value;
                OnEventCountWasChanged.SafeCall();
            }
        }

        /// <summary>
        /// Same pattern as MovesCount: 0 without logic, and an event only on a real change. The old
        /// value is captured before the write so that listeners receive both values.
        /// </summary>
        public static float TimeLeft
        {
            get { return logic != null ? logic.TimeLeft : 0; }
            set
            {
                if (logic.TimeLeft != value)
                {
                    float timeLeft = logic.TimeLeft;
                    logic.TimeLeft = value;
                    OnTimeLeftWasChanged.SafeCall(timeLeft, value);
                }
            }
        }

        public static bool IsPlaying
        {
            // The bool test uses Unity's object check, so a destroyed instance counts as not
            // playing.
            get { return main && main.isPlaying; }
        }

        /// <summary>
        /// Does nothing when no level logic exists; otherwise the extra moves go to the logic.
        /// </summary>
        public static void AddExtraMoves(int value)
        {
            if (logic != null)
                logic.AddExtraMoves(value);
        }

        /// <summary>
        /// Handlers for the current level. SetTaskLogics rebuilds and registers them, while Reset
        /// and OnDestroy unregister them from EventManager.
        /// </summary>
        public static List<ICoreTaskLogic> taskLogic = new List<ICoreTaskLogic>();

        /// <summary>
        /// A candidate swap of two adjacent cells, built by FindMoves. potencial is the summed
        /// score of the matches the swap would create at both cells, and solution is the better of
        /// those two matches.
        /// </summary>
        public class Move
        {
            public int fromX;
            public int fromY;

            public int toX;
            public int toY;

            public Solution solution;
            public int potencial;
            public bool powerup;
        }

        /// <summary>
        /// One match anchored at (x, y). h and v select the directions MatchSolution walks, and
        /// count is compared against 4 to decide on a powerup. When isSquare is set, marker
        /// supplies the chips and the powerup cell. potencial ranks solutions against each other.
        /// </summary>
        public class Solution
        {
            public int count;
            public int potencial;
            public int id;
            public int x;
            public int y;
            public bool v;
            public bool h;
            public int posV;
            public int negV;
            public int posH;
            public int negH;
            public bool isSquare;
            public MaskChipMarker marker;
        }

        public class BombSolution : Solution
        {
            public Slot[] slots;
        }

        /// <summary>
        /// Static, and returns at once when no instance exists. It zeroes every busy counter,
        /// resets and destroys the level logic, and unregisters the task logics, but it sets
        /// isPlaying to true rather than false.
        /// </summary>
        public static void Reset()
        {
            if (main == null) return;

            main.animate = 0;
            main.gravity = 0;
            main.matching = 0;
            main.processing = 0;
            main.changes = 0;
            main.lastMovementId = 0;
            main.collapsing = 0;

            if (logic)
                logic.ResetAll();

            EventManager.RemoveHandlers(taskLogic);
            Destroy(logic);
            main.isPlaying = true;
        }

        /// <summary>
        /// Because the event is static, the subscription made here would outlive this object;
        /// OnDestroy removes it.
        /// </summary>
        private void Awake()
        {
            main = this;
            fieldAnalyzer = new FieldAnalyzer();
            OnEventCountWasChanged += OnEventChangedReact;
        }

        private void Start()
        {
            AudioAssistant.main.PlayMusic("Menu");
        }

        /// <summary>
        /// Also clears the override level number, which StartSession shows instead of the current
        /// level when it is nonzero.
        /// </summary>
        private void OnDestroy()
        {
            OnEventCountWasChanged -= OnEventChangedReact;
            LevelLoadController.CurrentOverrideLevel = 0; 
            EventManager.RemoveHandlers(taskLogic);
        }

        /// <summary>
        /// Immediate variant of booster setup: the bought powerups replace random chips right away
        /// instead of waiting as in SetBoostersCoroutine. Each booster is used and deselected only
        /// when logic raises OnFirstMoveMaked.
        /// </summary>
        private void SetBoosters(LevelLogic logic)
        {
            if (MonoSingleton<GameController>.HasInstance)
            {
                if (MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
                    HUDController.HideBoosterButton();

                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.TwoBombs))
                {
                    // Two swap rockets are placed for the TwoBombs booster.
                    for (int i = 0; i < 2; i++)
                    {
                        FieldAssistant.main.ReplaceRandomChipToSwapRocket();
                    }

                    logic.OnFirstMoveMaked += () =>
                    {
                        MonoSingleton<GameController>.Instance.UseBooster(BoosterType.TwoBombs);
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.TwoBombs);
                    };
                }

                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Lightning))
                {
                    FieldAssistant.main.ReplaceRandomChipToRainbow();

                    logic.OnFirstMoveMaked += () =>
                    {
                        MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Lightning);
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Lightning);
                    };
                }

                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.DynamiteAndLightning))
                {
                    FieldAssistant.main.ReplaceRandomChipToRainbow();
                    FieldAssistant.main.ReplaceRandomChipToPowerup(2,true);

                    logic.OnFirstMoveMaked += () =>
                    {
                        MonoSingleton<GameController>.Instance.UseBooster(BoosterType.DynamiteAndLightning);
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.DynamiteAndLightning);
                    };
                }

            }
        }

        /// <summary>
        /// Deferred variant used by StartSession. It records which boosters were bought, lists them
        /// in the HUD panel and ties their consumption to the first move, then leaves placement to
        /// ReplaceChipsToPowerups. The flags are cleared first so that a selection from an earlier
        /// session cannot carry over.
        /// </summary>
        private void SetBoostersCoroutine(LevelLogic logic)
        {
            if (MonoSingleton<GameController>.HasInstance)
            {
                if (MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
                    HUDController.HideBoosterButton();

                TwoBombsSelected = false;
                RainbowSelected = false;
                RainbowAndPowerupSelected = false;
                
                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.TwoBombs))
                {
                    TwoBombsSelected = true;
                    MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Add(BoosterType.TwoBombs);

                    logic.OnFirstMoveMaked += () =>
                    {
                        MonoSingleton<GameController>.Instance.UseBooster(BoosterType.TwoBombs);
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.TwoBombs);
                    };             
                }

                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Lightning))
                {
                    RainbowSelected = true;
                    MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Add(BoosterType.Lightning);

                    logic.OnFirstMoveMaked += () =>
                    {
                        MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Lightning);
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Lightning);
                    };
                }

                if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.DynamiteAndLightning))
                {
                    RainbowAndPowerupSelected = true;
                    MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Add(BoosterType.DynamiteAndLightning);

                    logic.OnFirstMoveMaked += () =>
                    {
                        MonoSingleton<GameController>.Instance.UseBooster(BoosterType.DynamiteAndLightning);
                        MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.DynamiteAndLightning);
                    };
                }

                // Started even when nothing was selected, because the coroutine also runs the task
                // logics' SetExtraBoosters sequence.
                StartCoroutine(ReplaceChipsToPowerups());
            }
        }

        /// <summary>
        /// Waits until enough moves have been made, the field is visible, no tutorial is running
        /// and the board is idle. It then holds matching raised while it swaps random plain chips
        /// for the bought powerups, so the animation, gravity and finish gates stay closed
        /// meanwhile.
        /// </summary>
        private IEnumerator ReplaceChipsToPowerups()
        {
            yield return WaitForStep();
            yield return new WaitUntil(() => MonoSingleton<FieldCamera>.Instance.IsFieldShown);
            yield return Utils.WaitFor(() => FUEController.fueInProgress == null, 0.8f);
            yield return new WaitUntil(CanIFinish);

            matching++;

            List<Slot> targetSlots = new List<Slot>();
            // Only ordinary chips qualify: Berry-type chips that can be replaced (the simple mode
            // of CanReplaceChip), carry no powerup or bonus, have an id the level allows
            // replacing, and are not collection targets.
            Predicate<Slot> replaceCondition = (s) =>
                      CanReplaceChip(s, true) &&
                       s.GetChip().powerup == Chip.PowerupType.None &&
                       s.GetChip().bonus == Chip.BonusType.None && 
                       logic.CanReplaceItem(s.GetChip().id) &&
                       !logic.CollectionItem(s.GetChip().id);
            FieldAssistant.main.GetSlots(replaceCondition, ref targetSlots);

            if (TwoBombsSelected||RainbowSelected||RainbowAndPowerupSelected)
            {
                OnSetBoughtBoosters.SafeCall();
            }

            // Picks two distinct random targets, and removing each pick from targetSlots keeps the
            // second off the same slot. With fewer than two targets nothing is placed, but the
            // flag and the panel entry are cleared either way.
            if (TwoBombsSelected)
            {
                if (targetSlots.Count >= 2)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // Integer Random.Range excludes its upper bound, so rnd is always a valid
                        // index; for five targets it is 0 to 4.
                        int rnd = UnityEngine.Random.Range(0, targetSlots.Count);
                        Slot slot = targetSlots[rnd];
                        CreateEffect(slot.transform.position);
                        slot.GetChip().HideChip();
                        FieldAssistant.main.GetNewSwapRocket(slot.x, slot.y, slot.transform.position);
                        targetSlots.RemoveAt(rnd);
                    }
                }

                TwoBombsSelected = false;
                MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove(BoosterType.TwoBombs);
            }

            // A single rainbow needs only one remaining target.
            if (RainbowSelected)
            {
                if (targetSlots.Count >= 1)
                {
                    int rnd = UnityEngine.Random.Range(0, targetSlots.Count);
                    Slot slot = targetSlots[rnd];
                    CreateEffect(slot.transform.position);
                    slot.GetChip().HideChip();
                    FieldAssistant.main.GetNewRainbow(slot.x, slot.y, slot.transform.position, false);
                    targetSlots.RemoveAt(rnd);

                }

                RainbowSelected = false;
                MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove(BoosterType.Lightning);
            }

            // Needs two targets because a rainbow and a radius-2 bomb go on different slots. The
            // shared list also keeps both away from the picks made for earlier boosters.
            if (RainbowAndPowerupSelected)
            {
                if (targetSlots.Count >= 2)
                {
                    int rnd = UnityEngine.Random.Range(0, targetSlots.Count);
                    Slot slot = targetSlots[rnd];
                    CreateEffect(slot.transform.position);
                    slot.GetChip().HideChip();
                    FieldAssistant.main.GetNewRainbow(slot.x, slot.y, slot.transform.position, false);
                    targetSlots.RemoveAt(rnd);

                    rnd = UnityEngine.Random.Range(0, targetSlots.Count);
                    slot = targetSlots[rnd];
                    CreateEffect(slot.transform.position);
                    slot.GetChip().HideChip();
                    FieldAssistant.main.GetNewBombByRadius(slot.x, slot.y, slot.transform.position, 2);
                    targetSlots.RemoveAt(rnd);
                }

                RainbowAndPowerupSelected = false;
                MonoSingleton<HUDController>.Instance.BoughtBoosterPanel.Remove(BoosterType.DynamiteAndLightning);
            }

            // Lets every registered task logic add its own boosters while matching is still
            // raised.
            yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.SetExtraBoosters());

            matching--;
        }

        /// <summary>
        /// Takes a Bomb_Appear item from ContentAssistant, plays the creation sound and moves the
        /// effect to the given position.
        /// </summary>
        public void CreateEffect(Vector3 position)
        {
            GameObject VFX = ContentAssistant.main.GetItem("Bomb_Appear");
            AudioAssistant.Shot("CreateBomb");
            VFX.transform.position = position;
        }

        /// <summary>
        /// Runs the dynamic tutorials first, then looks up the level's own tutorial. On A/B test
        /// levels it tries the entry for the A/B group before the plain one. CheckDynamicFUE leaves
        /// matching raised, and the reset to zero at the end opens the gates whether or not a
        /// tutorial ran.
        /// </summary>
        private IEnumerator StartFUE()
        {
            var fueSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetFUESettings(null, "FUESettings");
            FUEItem fueitem = null;
            yield return StartCoroutine(CheckDynamicFUE());

            if (LevelLoadController.IsABTestLevel())
            {
                fueitem = fueSettings.GetFUE(LevelLoadController.CurrentLevel, LevelLoadController.Match3Type, LevelLoadController.LevelKey, LevelLoadController.CurrentABGroupId);
                if (fueitem == null)
                {
                    fueitem = fueSettings.GetFUE(LevelLoadController.CurrentLevel, LevelLoadController.Match3Type, LevelLoadController.LevelKey);
                }
            }
            else
            {
                fueitem = fueSettings.GetFUE(LevelLoadController.CurrentLevel, LevelLoadController.Match3Type, LevelLoadController.LevelKey);
            }

            if (fueitem != null && !fueSettings.DisableFUE)
            {
                FUEController fueController = gameObject.AddComponent<FUEController>();
                FUEMechanic fueMechanic = fueitem.GetMechanic(LevelLoadController.CurrentLevel, LevelLoadController.Match3Type, LevelLoadController.LevelKey, LevelLoadController.CurrentABGroupId);
                string currentFue = fueitem.key;

                // Lowering matching lets the board react while the tutorial drives play.
                if (fueMechanic && !string.IsNullOrEmpty(currentFue))
                {
                    matching--;
                    fueController.StartTutor(currentFue, fueMechanic, fueitem.shouldRepeat);
                    MonoSingleton<Match3AnalyiticsController>.Instance.OnTutorialStarted();
                }

                // Reported whenever an entry was found and tutorials are enabled, including when
                // the check above started nothing.
                MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x => x.TutorialComplete(currentFue));
            }

            if (matching != 0)
                matching = 0;
        }

        /// <summary>
        /// Locks input and raises matching, queues each dynamic tutorial that applies to this
        /// level, and plays the queued tutorials one after another.
        /// </summary>
        private IEnumerator CheckDynamicFUE()
        {
            ControlAssistant.LockInput();
            matching++;
            var fueSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetFUESettings(null, "FUESettings");
            var fueData = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.data.fueData;
            int maxLvl = -1;
            FUEItem mainFueItem = null;
            Stack<string> dynamicFUEkeys = new Stack<string>();

            for (int i = 0; i < fueSettings.settings.Count; i++)
            {
                if (fueSettings.settings[i].dynamicMechanic == null) continue;
                // The level's own tutorial is looked up on each pass, so a dynamic tutorial with
                // the same key is skipped here and left to StartFUE.
                mainFueItem = fueSettings.GetFUE(LevelLoadController.CurrentLevel, LevelLoadController.Match3Type, LevelLoadController.LevelKey);

                if (!fueData.IsFueCompleted(fueSettings.settings[i].key))
                {
                    if (mainFueItem == null || mainFueItem.key != fueSettings.settings[i].key)
                    {
                        maxLvl = fueSettings.GetMaxFUElevel(fueSettings.settings[i].key);
                        // A result of -1 skips this key.
                        if (maxLvl == -1)
                            continue;

                        // A dynamic tutorial is queued only on levels after its highest level, only
                        // if not completed, only if not the level's own tutorial, and only when
                        // its mechanic is on the board.
                        if (LevelLoadController.CurrentLevel > maxLvl && IsMechanicInLevel(fueSettings.settings[i]))
                        {
                            // Keys leave the stack in reverse order of the settings list: if A is
                            // pushed and then B, B plays first.
                            dynamicFUEkeys.Push(fueSettings.settings[i].key);
                        }
                    }
                }

                mainFueItem = null;
            }

            FUEController fueController = gameObject.AddComponent<FUEController>();
            while (dynamicFUEkeys.Count != 0)
            {
                mainFueItem = null;
                mainFueItem = fueSettings.GetFUE(dynamicFUEkeys.Pop());
                if (mainFueItem != null)
                {
                    // matching is lowered while the tutorial plays so the board can answer its
                    // steps, then raised again before the 0.7 second pause between tutorials.
                    matching--;
                    FUEMechanic fueMechanic = mainFueItem.dynamicMechanic;
                    string currentFue = mainFueItem.key;

                    if (mainFueItem && fueMechanic && !string.IsNullOrEmpty(currentFue))
                    {
                        fueController.StartTutor(currentFue, fueMechanic, mainFueItem.shouldRepeat);
                    }

                    // Each action's finish condition is awaited in turn before the next queued
                    // tutorial begins.
                    for (int i = 0; i < fueMechanic.actions.Count; i++) { yield return (StartCoroutine(fueMechanic.actions[i].GetActionFinishCondition().Wait())); }
                    matching++;
                    yield return new WaitForSeconds(0.7f);
                }
            }

            // Input unlocks only after the whole queue has played; matching stays raised for
            // StartFUE to clear.
            ControlAssistant.UnlockInput();
            yield return null;
        }

        /// <summary>
        /// Decides by key whether a dynamic tutorial's mechanic is on this board. Most keys look
        /// for a cached chip, block or ability still attached to a slot, while CrossRocket and
        /// Glove compare levels instead. KillerWhale and SteelPlate only set itemID, and every key
        /// that reaches the end without returning falls back to asking whether a collect task has
        /// TargetId equal to itemID.
        /// </summary>
        private bool IsMechanicInLevel(FUEItem item)
        {
            string key = item.key;
            // Null when the current logic is not a CollectLevelLogic, which makes the final task
            // check false.
            var collectLevel = logic as CollectLevelLogic;
            int itemID = -10;

            if (key == "KillerWhale") itemID = 1025;
            else if (key == "SteelPlate") itemID = 1026;
            else if (key == "Ice_Jam") return CheckCachedChip(typeof(IceMushroom));
            else if (key == "Ice_Nut")
            {
                // Needs an acorn chip that carries the ice ability and sits in a slot. An empty or
                // missing cache gives false.
                List<AcornChip> list = FieldAssistant.main.GetCachedItems<AcornChip>();
                if (list != null && list.Count > 0)
                {
                    foreach (AcornChip item1 in list)
                    {
                        if (item1.GetAbility<IceChestnutAbility>() != null && item1.parentSlot != null)
                        {
                            return true;
                        }
                    }

                    return false;
                }

                return false;
            }
            else if (key == "Transporter")
            {
                // Any cached transporter counts; with none, the key falls through to the task
                // check.
                List<Transporter> list = FieldAssistant.main.GetCachedItems<Transporter>();
                if (list != null && list.Count > 0)
                    return true;
            }
            else if (key == "Lock1")
            {
                // True when any chip with a lock ability is attached to a slot.
                for (int i = 0; i < FieldAssistant.main.allChips.Count; i++)
                {
                    var chips = FieldAssistant.main.allChips[i];
                    if (chips.GetAbility<LockAbility>() != null && chips.parentSlot != null)
                        return true;
                }
                return false;
            }
            else if (key == "ChipsFountain") return CheckCachedBlock(typeof(Flowerbed));
            else if (key == "Wall")
            {
                // True when any slot has a wall on any of its four sides; otherwise the key falls
                // through to the task check.
                for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
                {
                    var slot = FieldAssistant.main.allSlots[i];
                    if (slot.HasWall(Side.Left) || slot.HasWall(Side.Right) || slot.HasWall(Side.Top) || slot.HasWall(Side.Bottom))
                        return true;
                }
            }
            else if (key == "AddMove") return CheckCachedChip(typeof(CapChip));
            else if (key == "Lawnmover") return CheckCachedChip(typeof(Lawnmower));
            else if (key == "Portals")
            {
                // True when any slot has a portal; otherwise the key falls through to the task
                // check.
                for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
                {
                    var slot = FieldAssistant.main.allSlots[i];
                    if (slot.GetPortal() != null)
                        return true;
                }
            }
            else if (key == "Stone") return CheckCachedBlock(typeof(Stone));
            else if (key == "Yogurt")
            {
                // True when any slot carries the honey ability.
                for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
                {
                    var slot = FieldAssistant.main.allSlots[i];
                    if (slot.GetAbility<HoneyAbility>() != null)
                        return true;
                }
                return false;
            }
            else if (key == "BerriesBush")
            {

                for (int i = 0; i < FieldAssistant.main.allSlots.Count; i++)
                {
                    var slot = FieldAssistant.main.allSlots[i];
                    slot.GetBlock();
                }
            }
            else if (key == "Earth") return CheckCachedChip(typeof(GroundComposite));
            else if (key == "CoinsAim")
            {
                // A coin counts only when its parent resolves to a slot.
                List<CoinContent> coins = FieldAssistant.main.GetCachedItems<CoinContent>();
                if (coins != null)
                    for (int i = 0; i < coins.Count; i++)
                    {
                        if (coins[i].GetParent().GetSlot() != null)
                            return true;
                    }

                return false;
            }
            else if (key == "Ball") return CheckCachedChip(typeof(BallonChip));
            else if (key == "AnimalStatue") return CheckCachedChip(typeof(StatueChip));
            else if (key == "Flower") return CheckCachedChip(typeof(ColoredItem));
            else if (key == "HiddenAnimal") return CheckCachedChip(typeof(HiddenAnimalBlockChip));
            else if (key == "Cannon") return CheckCachedChip(typeof(ChipShooter));
            else if (key == "SoapBubblesBottle") return CheckCachedChip(typeof(SoapBubblesBottle));
            else if (key == "ToyBox") return CheckCachedChip(typeof(ToyBox));
            else if (key == "Dragon") return CheckCachedChip(typeof(DragonRocket));
            else if (key == "Generator")
            {
                // A cached generation ability counts only while it is bound to a slot.
                var list = FieldAssistant.main.GetCachedItems(typeof(SpecialSlotGenerationAbility));
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        var generAbillity = list[i] as SpecialSlotGenerationAbility;
                        if (generAbillity.MySlot != null)
                            return true;
                    }
                }
                return false;
            }
            else if (key == "Firework") return CheckCachedChip(typeof(FireworkBox));
            else if (key == "ColoredUmbrella") return CheckCachedChip(typeof(ColoredUmbrella));
            else if (key == "PlateFruits") return CheckCachedChip(typeof(PlateFruits));
            else if (key == "CrossRocket")
            {
                // Finds the lowest level among the item's steps, and the mechanic counts as
                // present on any later level. With steps at 12 and 20, level 13 and above give
                // true. With no steps, minLvl stays at Int32.MaxValue and the result is false.
                int minLvl = Int32.MaxValue;
                for (int i = 0; i < item.steps.Count; i++)
                {
                    if (item.steps[i].condition.match3Level < minLvl)
                    {
                        minLvl = item.steps[i].condition.match3Level;
                    }
                }

                return LevelLoadController.CurrentLevel > minLvl;
            }
            else if (key == "Glove")
            {
                // Same rule as CrossRocket: true on levels above the lowest step level.
                int minLvl = Int32.MaxValue;
                for (int i = 0; i < item.steps.Count; i++)
                {
                    if (item.steps[i].condition.match3Level < minLvl)
                    {
                        minLvl = item.steps[i].condition.match3Level;
                    }
                }

                return LevelLoadController.CurrentLevel > minLvl;
            }
            else if (key == "Snowflake") return CheckCachedChip(typeof(Snowflake));
            else if (key == "SantaHat") return CheckCachedChip(typeof(SantaHat));
            else if (key == "ColorBall") return CheckCachedChip(typeof(ColorBall));
            else if (key == "Bubble")
            {
                // Returns on the first bubble whose cell has a slot; the Slot is turned into the
                // bool result by Unity's object check.
                List<SoapBubbleAbility> bubbles = FieldAssistant.main.GetCachedItems<SoapBubbleAbility>();
                if (bubbles != null)
                    for (int i = 0; i < bubbles.Count; i++)
                    {
                        if (FieldAssistant.main.GetSlot(bubbles[i].X, bubbles[i].Y) != null)
                            return FieldAssistant.main.GetSlot(bubbles[i].X, bubbles[i].Y);
                    }
            }

            // Fallback for keys that did not return: any collect task aimed at itemID counts.
            if (collectLevel && 0 < collectLevel.TaskList.Count)
                for (int i = 0; i < collectLevel.TaskList.Count; i++)
                {
                    if (collectLevel.TaskList[i].TargetId == itemID)
                        return true;
                }
            return false;
        }

        /// <summary>
        /// Looks up cached items by their runtime type and reports whether any of them, taken as a
        /// Chip, is still attached to a slot. A null list gives false.
        /// </summary>
        private bool CheckCachedChip<T>(T type) where T : Type
        {
            List<MonoBehaviour> chips = FieldAssistant.main.GetCachedItems(type);
            if (chips != null)
                for (int i = 0; i < chips.Count; i++)
                {
                    if ((chips[i] as Chip).parentSlot != null)
                        return true;
                }
            return false;
        }

        /// <summary>
        /// Same check as CheckCachedChip for blocks, using the slot each block sits on.
        /// </summary>
        private bool CheckCachedBlock<T>(T type) where T : Type
        {
            List<MonoBehaviour> blocks = FieldAssistant.main.GetCachedItems(type);
            if (blocks != null)
                for (int i = 0; i < blocks.Count; i++)
                {
                    if ((blocks[i] as Block).slot != null)
                        return true;
                }
            return false;
        }

        

        /// <summary>
        /// Waits until the moves made since the call reach the level's booster step. With 20 moves
        /// at the start and a step of 3, it resumes once MovesCount is 17 or less; a step of 0
        /// passes on the first check.
        /// </summary>
        private IEnumerator WaitForStep()
        {
            int startMovesCount = MovesCount;
            int currentBoosterStep = LevelLoadController.currLevelBalance.boosterStep;
            yield return new WaitUntil(() =>
            {
                return currentBoosterStep <= (startMovesCount - MovesCount);
            });
        }

        /// <summary>
        /// Rebuilds the handler list from scratch, adding optional share and live-tune handlers,
        /// the two standard ones, and those supplied by running in-game events. The list is sorted
        /// by the handlers' own comparison and then handed to EventManager in that order.
        /// </summary>
        private void SetTaskLogics()
        {
            taskLogic.Clear();

            Share share = new Share
            {
                share = LevelLoadController.currLevelBalance.share,
                levelId = LevelLoadController.currLevelBalance.levelId,
                levelKey = LevelLoadController.LevelKey,
                levelType = LevelLoadController.Match3Type
            };

            if (share.share && MonoSingleton<GameController>.Instance.GameSettings.sharingSettings.enableMatch3Share)
            {
                taskLogic.Add(new ShareTaskLogic(share));
            }

            if (MonoSingleton<LiveTuneController>.HasInstance && MonoSingleton<LiveTuneController>.Instance.match3)
            {
                taskLogic.Add(new LiveTuneMatch3TaskLogic());
            }

            taskLogic.Add(new StandardTaskLogic());
            taskLogic.Add(new TrackCollectTaskLogic());

            var eventController = MonoSingleton<GameController>.Instance.EventController;
            // Only events that have started and are available and initialised contribute handlers.
            var eventsWorked = eventController.GetEvents<InGameEvents.EventItem>(x => x.IsStarted() && x.IsAvailableAndInited());
            for (int i = 0; i < eventsWorked.Count; i++)
            {
                var inGameEvent = eventsWorked[i];
                if (inGameEvent is ICoreGameEvent)
                {
                    var coreTaskLogic = ((inGameEvent as ICoreGameEvent).GetCoreTaskLogics());
                    if (coreTaskLogic.Count > 0)
                    {
                        taskLogic.AddRange(coreTaskLogic);
                    }
                }
            }
            taskLogic.Sort();

            EventManager.AddHandlers(taskLogic);
        }


        /// <summary>
        /// The order of steps matters. The new logic must exist and be initialised before
        /// SetTaskLogics and the StartLevel notifications, which read MovesCount through it.
        /// Booster setup follows once the level has started.
        /// </summary>
        public  void StartSession()
        {
            // Stops coroutines left on this object from an earlier session, such as the shuffle
            // and auto-match loops, before new ones start.
            StopAllCoroutines();
            AudioAssistant.main.PlayMusic("Field");

            isPlaying = true;
            HUDController.ResetToInitialState();

            // The previous logic's coroutines are stopped before it is destroyed, so none of them
            // keeps running until the destroy takes effect.
            if (logic)
            {
                logic.StopAllCoroutines();
                Destroy(logic);
            }

            logic = gameObject.AddComponent<CollectLevelLogic>();
            logic.Initialize(FieldAssistant.main.fieldData);
            SetTaskLogics();

            EventManager.Notify<ICoreTaskLogic>(x => x.StartLevel());
            EventManager.Notify<IMovesHandler>(x => x.StartLevel(MovesCount));

            OnMovesCountWasChanged += MovesChanged;

            StartCoroutine(StartFUE());
            MonoSingleton<Match3AnalyiticsController>.Instance.StartMatch3();
            SetBoostersCoroutine(logic);

            // An override level number, when set, is displayed in place of the real one.
            var levelNum = LevelLoadController.CurrentOverrideLevel != 0 ? LevelLoadController.CurrentOverrideLevel : LevelLoadController.CurrentLevel;
            HUDController.SetLevelNum(levelNum);
            HUDController.SetMovesCount(MovesCount);
            ControlAssistant.UnlockAllInput();

            // Both loops run for the whole session and stop only through StopAllCoroutines, or
            // when the auto-match loop breaks out.
            StartCoroutine(ShuffleRoutine());
            StartCoroutine(FindingSolutionsRoutine());

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("StartSession: New Session Started");

            MonoSingleton<HUDController>.Instance.UnblurSlots();
            HUDController.SetABGroupText(ResourceManager.GetGameSettings().IsTest, LevelLoadController.IsABTestLevel(), LevelLoadController.CurrentABGroupId);

            OnSessionStart.SafeCall();
            EventManager.Notify<ISessionStartHandler>(x => x.StartSession());
        }

        /// <summary>
        /// Reinitialises the existing logic from the field data and refreshes the moves display. It
        /// requires that StartSession has already created logic.
        /// </summary>
        public void RestartSession()
        {
            logic.Initialize(FieldAssistant.main.fieldData, true);
            HUDController.SetMovesCount(MovesCount);
        }

        /// <summary>
        /// Closes every CanI* gate and blocks input. The coroutines keep running but wait, because
        /// their gates require isPlaying.
        /// </summary>
        public void PauseSession()
        {
            isPlaying = false;
            ControlAssistant.LockInput();
        }

        /// <summary>
        /// Reverses a pause: soft-restarts the logic, shows the field again, unlocks input and
        /// restores the HUD.
        /// </summary>
        public void ContinueSession()
        {
            isPlaying = true;

            logic.SoftRestart();
            StartCoroutine(MonoSingleton<FieldCamera>.Instance.ShowFieldRoutine());
            ControlAssistant.UnlockAllInput();
            HUDController.HideAlice(true);
            HUDController.HideAlice(false);
            HUDController.HideInventory();
            HUDController.ShowHUD();

            MonoSingleton<HUDController>.Instance.UnblurSlots();
        } 

        /// <summary>
        /// Forwards move-count changes from the static event to IMovesHandler listeners through
        /// EventManager.
        /// </summary>
        private void MovesChanged(int prevMoves, int newMoves)
        {
            EventManager.Notify<IMovesHandler>(x => x.MovesChanged(prevMoves, newMoves));
        }


        /// <summary>
        /// Input is locked only if play was running. The rest of the teardown runs regardless, so a
        /// repeated call sends the end notifications again.
        /// </summary>
        public void EndSession()
        { 
            if (isPlaying)
            {
                isPlaying = false;
                ControlAssistant.LockInput();
            }

            OnMovesCountWasChanged -= MovesChanged;

            FieldAssistant.main.RemoveField();
            // Stops the shuffle, auto-match, tutorial and booster coroutines started for this
            // session.
            StopAllCoroutines();

            EventManager.Notify<ICoreTaskLogic>(x => x.EndSession());

            OnEndSession.SafeCall();

            MonoSingleton<GameController>.Instance.Match3LevelStarted(false);
            MonoSingleton<GameController>.Instance.Match3Entered(false);
        }

        public bool IsFieldShown()
        {
            return MonoSingleton<FieldCamera>.HasInstance && MonoSingleton<FieldCamera>.Instance.IsFieldShown;
        }

        /// <summary>
        /// Each gate lists the counters that must be zero for its kind of work. Animation waits for
        /// gravity and matching, matching waits for animation and gravity, and gravity waits for
        /// animation and matching.
        /// </summary>
        public bool CanIAnimate()
        {
            return isPlaying && gravity == 0 && matching == 0;
        }

        public bool CanIMatch()
        {
            return isPlaying && animate == 0 && gravity == 0;
        }

        /// <summary>
        /// Searching for solutions waits only for animations to finish.
        /// </summary>
        public bool CanISeachSolutions()
        {
            return isPlaying && animate == 0;
        }

        public bool CanIGravity()
        {
            return isPlaying && animate == 0 && matching == 0;
        }

        public bool CanIWait()
        {
            return isPlaying && animate == 0 && matching == 0 && gravity == 0;
        }

        public bool CanIWaitAndShow()
        {
            return isPlaying && animate == 0 && matching == 0 && gravity == 0 && IsFieldShown();
        }

        /// <summary>
        /// The strictest gate, which additionally waits for processing; booster placement and the
        /// shuffle loop use it.
        /// </summary>
        public bool CanIFinish()
        {
            return isPlaying && animate == 0 && matching == 0 && gravity == 0 && processing == 0;
        }


        /// <summary>
        /// Applies the same per-pair filter as FindMoves, then also requires that both cells hold
        /// chips, that neither chip locks swapping and that neither slot is locked. The coordinates
        /// index the field arrays without range checks, so callers must pass cells inside the
        /// board.
        /// </summary>
        public static bool CanMakeSwap(int fromX, int fromY, int toX, int toY)
        {
            Field field = FieldAssistant.main.field;

            // слоты есть
            if (!field.slots[fromX, fromY]) return false;
            if (!field.slots[toX, toY]) return false;

            // нет блоков
            if (FieldAssistant.main.GetSlot(fromX, fromY).HasBlock()) return false;
            if (FieldAssistant.main.GetSlot(toX, toY).HasBlock()) return false;

            // фишки не дубликаты
            if (field.chips[fromX, fromY] == field.chips[toX, toY]) return false;

            // нет стен
            if (FieldAssistant.main.GetSlot(fromX, fromY).HasWall(Side.Top)) return false;

            // нет мёда
            if (FieldAssistant.main.GetSlot(fromX, fromY).HasHoney()) return false;
            if (FieldAssistant.main.GetSlot(toX, toY).HasHoney()) return false;

            Slot from = FieldAssistant.main.GetSlot(fromX, fromY);
            Slot to = FieldAssistant.main.GetSlot(toX, toY);
            Chip ifrom = from.GetChip();
            Chip ito = to.GetChip();

            if (!ifrom || !ito) return false;
            if (ifrom.LockSwap || ito.LockSwap) return false;
            if (from.locked || to.locked) return false;

            return true;
        }

        /// <summary>
        /// Free means the slot is not locked, and its chip exists, is not already matching and does
        /// not lock swapping. In simple mode only Berry-type chips qualify.
        /// </summary>
        public static bool IsChipFree(Slot slot, bool simple = false, bool withoutTransporters = false)
        {
            if (IsSlotLocked(slot, withoutTransporters))
                return false;

            if (!slot.GetChip() || slot.GetChip().matching || slot.GetChip().LockSwap) return false;
            if (simple && slot.GetChip().chipType != Chip.ChipType.Berry) return false;

            return true;
        }

        /// <summary>
        /// A rainbow can swap when its own slot is not locked, transporters included, and at least
        /// one straight neighbour holds an unlocked, non-matching chip that is not Juice type.
        /// </summary>
        public static bool IsRainbowCanSwap(Slot slot)
        {
            if (IsSlotLocked(slot, true))
                return false;

            foreach (var item in Utils.straightSides)
            {
                Slot neighbourSlot = slot[item];
                if (neighbourSlot && !IsSlotLocked(neighbourSlot, true) && neighbourSlot.GetChip() && !neighbourSlot.GetChip().LockSwap && !neighbourSlot.GetChip().matching && neighbourSlot.GetChip().chipType != Chip.ChipType.Juice)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A slot counts as locked when it is flagged locked or holds a block, water or honey, and
        /// also when it has transporters if withoutTransporters is set.
        /// </summary>
        public static bool IsSlotLocked(Slot slot, bool withoutTransporters = false)
        {
            if (slot.locked)
                return true;

            if (FieldAssistant.main.GetSlot(slot.x, slot.y).HasBlock()) return true;

            if (FieldAssistant.main.GetSlot(slot.x, slot.y).HasWater()) return true;
            if (FieldAssistant.main.GetSlot(slot.x, slot.y).HasHoney()) return true;

            if (withoutTransporters && FieldAssistant.main.GetTransporters(slot) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// A chip may be placed only into an empty slot that is neither locked nor blocked from
        /// replacement.
        /// </summary>
        public static bool CanSetChip(Slot slot, bool withoutTransporters = false)
        {
            return !IsSlotLocked(slot, withoutTransporters) && !slot.LockReplace && slot.GetChip() == null;
        }

        /// <summary>
        /// Same slot rule as CanSetChip, but the slot must already hold a chip that neither locks
        /// replacement nor is matching; simple mode accepts only Berry-type chips.
        /// </summary>
        public static bool CanReplaceChip(Slot slot, bool simple = false, bool withoutTransporters = false)
        {
            if (IsSlotLocked(slot, withoutTransporters) || slot.LockReplace) return false;

            if (!slot.GetChip() || slot.GetChip().LockReplace || slot.GetChip().matching)
                return false;

            if (simple && slot.GetChip().chipType != Chip.ChipType.Berry)
                return false;

            return true;
        }

        /// <summary>
        /// Scores every adjacent pair, horizontal pairs first and then vertical ones. Each pair
        /// passing the filter is trial-swapped, both slots are asked for a match, and the pair is
        /// swapped back. The result is unsorted; each Move carries its summed potential and best
        /// solution.
        /// </summary>
        internal List<Move> FindMoves()
        {
            List<Move> resultList = new List<Move>();
            // An inactive field yields an empty list rather than a scan.
            if (!FieldAssistant.main.gameObject.activeSelf) return resultList;

            int maxX = FieldAssistant.width;
            int maxY = FieldAssistant.height;
            Field field = FieldAssistant.main.field;

            // проходим слоты
            string a, b;
            // x stops one short of the width so that x + 1 stays in range; the vertical pass does
            // the same for y.
            for (int x = 0; x < maxX - 1; x++)
                for (int y = 0; y < maxY; y++)
                {
                    // слоты есть
                    if (!field.slots[x, y]) continue;
                    if (!field.slots[x + 1, y]) continue;

                    // нет блоков
                    if (FieldAssistant.main.GetSlot(x, y).HasBlock()) continue;
                    if (FieldAssistant.main.GetSlot(x+1, y).HasBlock()) continue;

                    // фишки не дубликаты
                    if (field.chips[x,y] == field.chips[x+1,y]) continue;

                    // нет стен
                    if (FieldAssistant.main.GetSlot(x, y).HasWall(Side.Top)) continue;

                    // нет мёда
                    if (FieldAssistant.main.GetSlot(x, y).HasHoney()) continue;
                    if (FieldAssistant.main.GetSlot(x + 1, y).HasHoney()) continue;

                    Move move = new Move();
                    move.fromX = x;
                    move.fromY = y;
                    move.toX = x + 1;
                    move.toY = y;

                    // Temporarily swaps the chips so that MatchAnaliz sees the board after the
                    // move; the second call below swaps them back. If the swap is refused, both
                    // calls do nothing and the analysis sees the unchanged board.
                    AnalizSwap(move);

                    Slot slot = FieldAssistant.main.GetSlot(move.fromX, move.fromY);
                    if (!slot)
                    {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.fromX + "," + move.fromY + "]");
                        continue;
                    }

                    SlotForChip sfc = slot.GetComponent<SlotForChip>();
                    // Type of the chip now at the from cell, which is the one moved there; an
                    // empty slot counts as Berry.
                    a = sfc.chip != null ? sfc.chip.chipType : Chip.ChipType.Berry;

                    Solution solution = sfc.MatchAnaliz();
                    if (solution != null)
                    {
                        move.potencial += solution.potencial;
                        move.solution = solution;
                    }

                    slot = FieldAssistant.main.GetSlot(move.toX, move.toY);
                    if (!slot)
                    {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.toX + "," + move.toY + "]");
                        continue;
                    }

                    sfc = slot.GetComponent<SlotForChip>();
                    solution = sfc.MatchAnaliz();
                    b = sfc.chip != null ? sfc.chip.chipType : Chip.ChipType.Berry;
                    if (solution != null)
                    {
                        // The to-cell's solution replaces the from-cell's when it scores higher or
                        // when there was none, and its potential is added either way. From-cell
                        // potential 5 and to-cell potential 8 give a move worth 13 that keeps the
                        // second solution.
                        if (move.potencial < solution.potencial || move.solution == null)
                            move.solution = solution;
                    }

                    if (solution != null)
                        move.potencial += solution.potencial;
                    AnalizSwap(move);

                    // Swaps that score nothing are dropped when either chip is Berry type. A
                    // zero-score swap between two non-Berry chips is still listed.
                    if (move.potencial == 0 && (a == Chip.ChipType.Berry || b == Chip.ChipType.Berry)) continue;

                    resultList.Add(move);
                }

            // проходим слоты
            for (int x = 0; x < maxX; x++)
                for (int y = 0; y < maxY - 1; y++)
                {
                    // слоты есть
                    if (!field.slots[x, y]) continue;
                    if (!field.slots[x, y + 1]) continue;

                    // нет блоков
                    if (FieldAssistant.main.GetSlot(x, y).HasBlock()) continue;
                    if (FieldAssistant.main.GetSlot(x, y + 1).HasBlock()) continue;

                    // фишки не дубликаты
                    if (field.chips[x, y] == field.chips[x, y + 1]) continue;

                    // нет стен
                    if (FieldAssistant.main.GetSlot(x, y).HasWall(Side.Right)) continue;
                    
                    // нет мёда
                    if (FieldAssistant.main.GetSlot(x, y).HasHoney())  continue;
                    if (FieldAssistant.main.GetSlot(x, y + 1).HasHoney()) continue;

                    Move move = new Move();
                    move.fromX = x;
                    move.fromY = y;
                    move.toX = x;
                    move.toY = y + 1;

                    // Same trial-swap and scoring as the horizontal pass, for the pair (x, y) and
                    // (x, y + 1).
                    AnalizSwap(move);

                    Slot sllot = FieldAssistant.main.GetSlot(move.fromX, move.fromY);
                    if (!sllot)
                    {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.fromX + "," + move.fromY + "]");
                        continue;
                    }

                    SlotForChip sfc = sllot.GetComponent<SlotForChip>();
                    a = sfc.chip != null ? sfc.chip.chipType : Chip.ChipType.Berry;

                    Solution solution = sfc.MatchAnaliz();
                    if (solution != null)
                    {
                        move.potencial += solution.potencial;
                        move.solution = solution;
                    }

                    sllot = FieldAssistant.main.GetSlot(move.toX, move.toY);
                    if (!sllot)
                    {
                        Debug.LogError("[SessionAssistant.FindMoves] Cant find slot: [" + move.toX + "," + move.toY + "]");
                        continue;
                    }

                    sfc = sllot.GetComponent<SlotForChip>();
                    solution = sfc.MatchAnaliz();
                    b = sfc.chip != null ? sfc.chip.chipType : Chip.ChipType.Berry;
                    if (solution != null)
                    {
                        if (move.potencial < solution.potencial || move.solution == null)
                            move.solution = solution;
                    }

                    if (solution != null)
                        move.potencial += solution.potencial;
                    AnalizSwap(move);

                    if (move.potencial == 0 && (a == Chip.ChipType.Berry || b == Chip.ChipType.Berry)) continue;

                    resultList.Add(move);
                }

            return resultList;
        }

        /// <summary>
        /// Lists the matches already present on the board, one for each slot that reports a match,
        /// without any swapping.
        /// </summary>
        private List<Solution> FindSolutions()
        {
            List<Solution> result = new List<Solution>();

            foreach (var slotForChip in FieldAssistant.main.allSlotsForChip)
            {
                Solution solution = slotForChip.MatchAnaliz();
                if (solution != null)
                    result.Add(solution);
            }

            return result;
        }

        /// <summary>
        /// Swaps the chips of the two slots only when both hold chips, neither chip locks swapping
        /// and neither slot is locked; otherwise the board is left as it is. Two calls in a row
        /// restore the original placement.
        /// </summary>
        private void AnalizSwap(Move move)
        {
            Slot sflom = FieldAssistant.main.GetSlot(move.fromX, move.fromY);
            Slot sto = FieldAssistant.main.GetSlot(move.toX, move.toY);

            Chip from = sflom.GetChip();
            Chip to = sto.GetChip();

            if (!from || !to) return;
            if (from.LockSwap || to.LockSwap) return;
            if (sflom.locked || sto.locked) return;

            sflom.SetChip(to);
            sto.SetChip(from);
        }

        /// <summary>
        /// Applies one match. Square matches take their chips and powerup cell from the marker.
        /// Line matches walk outward from (x, y) in each flagged direction, collecting same-id
        /// matchable chips until they reach a gap, another id or an unmatchable chip. Four or more
        /// collapse into a powerup at the cell of the chip with the highest movementID; otherwise
        /// each chip is matched in place.
        /// </summary>
        public void MatchSolution(Solution solution)
        {
            // Counted as a board event before any early return, which hides the hint and lets
            // ShuffleRoutine inspect the board again.
            EventCount++;

            int x = solution.x;
            int y = solution.y;

            Slot currentSlot = FieldAssistant.main.GetSlot(x, y);
            Chip currentChip = null;
            if (currentSlot != null)
            {
                currentChip = currentSlot.GetChip();
            }

            int maxX = FieldAssistant.main.field.width;
            int maxY = FieldAssistant.main.field.height;

            if (currentChip == null)
                return;

            if (!currentChip.IsMatcheble())
                return;

            // Powerup target cell and the highest movementID seen so far; the value -1 lets the
            // first collected chip take over.
            int px = -1, py = -1, pu = -1;

            if(solution.isSquare)
            {
                var solutionList = solution.marker.GetAllChips(solution.x, solution.y, FieldAssistant.main);
                var collapseList = solution.marker.GetCollapseChips(solutionList);

                pu = solution.marker.puID;

                px = solution.marker.puX;
                py = solution.marker.puY;

                // Collapsible chips merge into a powerup at the marker's cell, passing 0, the same
                // first argument a four-chip line uses; when none can collapse, the whole shape is
                // matched in place.
                if (collapseList.Count > 0)
                {
                    AnimationAssistant.main.CollapseChipsToBomb(0, px, py, collapseList, solutionList);
                }
                else
                {
                    foreach (Chip chip in solutionList)
                    {
                        chip.parentSlot.slot.ProcessMatch(new Match3Engine.Core.Ability.Interact.MatchInfo(true));
                    }
                }

                return;
            }

            List<Chip> solutionlist = new List<Chip>();
            List<Chip> centralHorChips = new List<Chip>();
            List<Chip> fourElementsChips = new List<Chip>();

            // Horizontal neighbours go into centralHorChips, and vertical ones plus the centre go
            // into fourElementsChips. A chip joins either list only if it does not lock
            // destruction and its slot is not locked, but every collected chip goes into
            // solutionlist.
            if (solution.h)
                for (int X = x + 1; X < maxX; X++)
                {
                    Slot s = FieldAssistant.main.GetSlot(X, y);
                    if (!s) break;
                    if (!s.GetChip()) break;

                    Chip chip = s.GetChip();
                    if (chip.id == currentChip.id)
                    {
                        if (!chip.IsMatcheble())
                            break;

                        // Strictly greater wins, so on a tie the chip found first keeps the
                        // powerup cell.
                        if (pu < chip.movementID)
                        {
                            pu = chip.movementID;

                            px = X;
                            py = y;
                        }

                        solutionlist.Add(chip);

                        if(!chip.LockDestroy && !s.locked)
                            centralHorChips.Add(chip);
                    }
                    else
                        break;
                }

            if (solution.h)
                for (int X = x - 1; X >= 0; X--)
                {
                    Slot s = FieldAssistant.main.GetSlot(X, y);
                    if (!s) break;
                    if (!s.GetChip()) break;

                    Chip chip = s.GetChip();
                    if (chip.id == currentChip.id)
                    {
                        if (!chip.IsMatcheble())
                            break;

                        if (pu < chip.movementID)
                        {
                            pu = chip.movementID;

                            px = X;
                            py = y;
                        }

                        solutionlist.Add(chip);
                        
                        if (!chip.LockDestroy && !s.locked) 
                            centralHorChips.Add(chip);
                    }
                    else
                        break;
                }

            if (solution.v)
                for (int Y = y + 1; Y < maxY; Y++)
                {
                    Slot s = FieldAssistant.main.GetSlot(x, Y);
                    if (!s) break;
                    if (!s.GetChip()) break;

                    Chip chip = s.GetChip();
                    if (chip.id == currentChip.id)
                    {
                        if (!chip.IsMatcheble())
                            break;

                        if (pu < chip.movementID)
                        {
                            pu = chip.movementID;

                            px = x;
                            py = Y;
                        }

                        solutionlist.Add(chip);
                        
                        if (!chip.LockDestroy && !s.locked)
                            fourElementsChips.Add(chip);
                    }
                    else
                        break;
                }

            if (solution.v)
                for (int Y = y - 1; Y >= 0; Y--)
                {
                    Slot s = FieldAssistant.main.GetSlot(x, Y);
                    if (!s) break;
                    if (!s.GetChip()) break;

                    Chip chip = s.GetChip();
                    if (chip.id == currentChip.id)
                    {
                        if (!chip.IsMatcheble())
                            break;

                        if (pu < chip.movementID)
                        {
                            pu = chip.movementID;

                            px = x;
                            py = Y;
                        }

                        solutionlist.Add(chip);

                        if (!chip.LockDestroy && !s.locked)
                            fourElementsChips.Add(chip);
                    }
                    else
                        break;
                }

            // The centre chip is compared last, also strictly.
            if (currentChip.movementID > pu)
            {
                pu = currentChip.movementID;
                px = x;
                py = y;
            }

            solutionlist.Add(currentChip);

            if (!currentChip.LockDestroy && !currentSlot.locked)
                fourElementsChips.Add(currentChip);

            // A powerup needs at least four chips, at least one collapsible chip, and a list where
            // not every chip locks collapsing.
            if (solution.count >= 4)
                if (0 < fourElementsChips.Count || 0 < centralHorChips.Count)
                    if (Collapsed(solutionlist))
                    {
                        fourElementsChips.AddRange(centralHorChips);

                        // If the chosen cell's chip locks destruction or its slot is locked, the
                        // first collapsible chip is used instead. That is a vertical chip if any,
                        // otherwise the centre, otherwise a horizontal one.
                        Slot slot = currentSlot.x != px || currentSlot.y != py ? FieldAssistant.main.GetSlot(px, py) : currentSlot;
                        if (slot.GetChip().LockDestroy || slot.locked)
                        {
                            px = fourElementsChips[0].parentSlot.slot.x;
                            py = fourElementsChips[0].parentSlot.slot.y;
                        }

                        foreach(var chip in fourElementsChips)
                            chip.collapseToPowerup = true;

                        // The first argument grows with run length: 4 chips give 0 and 5 give 1.
                        AnimationAssistant.main.CollapseChipsToBomb(solution.count - 4, px, py, fourElementsChips, solutionlist);
                        return;
                    }

            // Without a powerup, every chip in the run is matched in its own slot.
            foreach (var item in solutionlist)
                item.parentSlot.slot.ProcessMatch(new Match3Engine.Core.Ability.Interact.MatchInfo(true));
        }

        /// <summary>
        /// True as soon as any chip does not lock collapsing; an empty list or one where every chip
        /// locks it gives false. The loop body is empty: the increment clause computes the result
        /// for index i before advancing, and the condition stops once it is true.
        /// </summary>
        private bool Collapsed(List<Chip> solutionlist)
        {
            bool result = false;
            for (int i = 0; i < solutionlist.Count && result == false; result = !solutionlist[i].LockCollapse(), i++) ;
            return result;
        }

        /// <summary>
        /// Strictly increasing within a session, so a larger id was handed out later.
        /// </summary>
        public int GetMovementID()
        {
            lastMovementId++;
            return lastMovementId;
        }

        /// <summary>
        /// Endless loop that waits through Utils.WaitFor on CanIFinish with a one-second argument.
        /// It inspects the board once for each new EventCount value. A deadlocked board is shuffled
        /// if some chip id still has enough free chips; otherwise play pauses, the field hides and
        /// the task logics finish the level. A movable board gets a hint after three seconds unless
        /// an event interrupts.
        /// </summary>
        private IEnumerator ShuffleRoutine()
        {
            var shuffleOrder = 0;
            const float shuffleDelay = 1f;

            const float hintDelay = 3f;

            while (true)
            {
                yield return Utils.WaitFor(CanIFinish, shuffleDelay);

                // shuffleOrder records the last EventCount handled, so nothing is inspected again
                // until another board event occurs.
                if (shuffleOrder < EventCount && isPlaying && IsFieldShown())
                {
                    shuffleOrder = EventCount;
                    if (fieldAnalyzer.ShuffleAnalyzer.Unmovable(FieldAssistant.main))
                    {
                        int probablyCombinationCount = GetProbablyCombinationCount();

                        if (0 < probablyCombinationCount)
                            yield return Shuffle();
                        else
                        {
                            PauseSession();
                            yield return MonoSingleton<FieldCamera>.Instance.HideFieldRoutine(1f);
                            yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.UnshuffleFinishLevelRoutine());
                        }
                    }
                    else
                    {
                        // Starts already broken when hints are off. Time accumulates per frame,
                        // and at three seconds the hint shows and the flip to true ends the loop.
                        // OnEventChangedReact breaks it earlier, so a move within three seconds
                        // means no hint.
                        _hintBreak = !showHint;
                        float hintDelayCounter = 0f;
                        while (!_hintBreak)
                        {
                            hintDelayCounter += Time.deltaTime;
                            if (hintDelay <= hintDelayCounter)
                            {
                                _hintBreak = !_hintBreak;
                                hintDelayCounter = 0;
                                ShowHintTrue();
                            }
                            yield return null;
                        }
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Counts free Berry chips per id and returns how many ids have four or more. Ids seen 5, 3
        /// and 4 times give 2. The simple mode of IsChipFree leaves out every chip that is not
        /// Berry type.
        /// </summary>
        private int GetProbablyCombinationCount()
        {
            Chip chip;
            Dictionary<int, int> dict = new Dictionary<int, int>();
            List<SlotForChip> allSlotsForChip = FieldAssistant.main.allSlotsForChip;

            for (int i = 0; i < allSlotsForChip.Count; i++)
            {
                chip = allSlotsForChip[i].chip;
                if (IsChipFree(allSlotsForChip[i].slot, true))
                {
                    if (!dict.ContainsKey(chip.id))
                    {
                        dict.Add(chip.id, 0);
                    }
                    // Prefix increment followed by assigning the same value amounts to adding one.
                    dict[chip.id] = ++dict[chip.id];
                }
            }

            return dict.Values.Count(count => count > 3);
        }

        /// <summary>
        /// Asks the analyzer for a hint and displays it, keeping it so that it can be undone later;
        /// a null result shows nothing.
        /// </summary>
        private void ShowHintTrue()
        {
            _hint = fieldAnalyzer.HintAnalyzer.GetHint(FieldAssistant.main);
            if (_hint != null)
                _hint.Do();
        }

        /// <summary>
        /// Undoes the shown hint once and clears it, so later calls do nothing until a new hint
        /// appears.
        /// </summary>
        private void HideHintTrue()
        {
            if (_hint != null)
            {
                _hint.Undo();
                _hint = null;
            }
        }

        /// <summary>
        /// Called on every EventCount change; it stops the pending hint wait and removes any hint
        /// on screen.
        /// </summary>
        private void OnEventChangedReact()
        {
            _hintBreak = true;
            HideHintTrue();
        }

        /// <summary>
        /// Auto-matcher. While play runs and the field is visible, it waits for animations to
        /// finish and then applies the highest-potential match on the board, one per pass. If the
        /// same nonzero number of matches is seen on more than 500 consecutive passes, the routine
        /// ends for the rest of the session.
        /// </summary>
        private IEnumerator FindingSolutionsRoutine()
        {
            int counter = 0;
            int solutionsCount = 0;
            int prevSolutionsCount = 0;

            while (true)
            {
                if (isPlaying && IsFieldShown())
                {
                    yield return Utils.WaitFor(CanISeachSolutions, 0.1f);

                    // проходим слоты
                    List<Solution> solutions = FindSolutions();
                    solutionsCount = solutions.Count;
                    if (0 < solutionsCount)
                    {
                        if (solutionsCount == prevSolutionsCount)
                        {
                            if (++counter > 500)
                            {
                                Debug.Log("<color=red>[SessionAssistant.FindingSolutionsRoutine] Prevent infinity loop!</color>");
                                yield break;
                            }
                        }
                        else
                            counter = 0;

                        prevSolutionsCount = solutionsCount;

                        // выполняем лучший найденный матч
                        Solution bestSolution = solutions[0];
                        // Strict comparison: on a tie, the earliest solution in the list is kept.
                        for (int i = 0; i < solutions.Count; i++)
                            if (solutions[i].potencial > bestSolution.potencial)
                                bestSolution = solutions[i];

                        MatchSolution(bestSolution);
                    }
                    else
                        yield return null;
                }
                else
                    yield return null;
            }
        }

        /// <summary>
        /// Keeps isPlaying false for its whole run, which closes every CanI* gate and holds both
        /// loops. It reshuffles until the board is movable and holds no ready-made match.
        /// </summary>
        public IEnumerator Shuffle()
        {
            isPlaying = false;

            AudioAssistant.Shot("Shuffling");
            HUDController.ShowShufflePopup();
            yield return new WaitForSeconds(1f);

            bool breakShuffle = false;
            List<SlotForChip> slotlist = FieldAssistant.main.allSlotsForChip;

            int count = 0;
            while (breakShuffle == false)
            {
                // Each attempt counts as a board event, which also keeps any hint hidden.
                EventCount++;
                // Walks the list from the end and swaps each entry with a random earlier one,
                // since Random.Range(0, i) excludes i. A pair is swapped only when both chips may
                // be shuffled, so pinned chips stay in place.
                for (int i = slotlist.Count - 1; 1 <= i; i--)
                {
                    int r = UnityEngine.Random.Range(0, i);
                    if (Shuffled(slotlist[i].slot) && Shuffled(slotlist[r].slot))
                        AnimationAssistant.main.SwapTwoItemNow(slotlist[i].chip, slotlist[r].chip);
                }

                // Accepts the result only when a move exists and nothing matches on its own, so
                // the shuffle never creates a cascade.
                breakShuffle = !fieldAnalyzer.ShuffleAnalyzer.Unmovable(FieldAssistant.main) && !(FindSolutions().Count > 0);

                count++;
                // After more than 100 attempts, the routine stops shuffling and the task logics
                // finish the level; isPlaying then stays false.
                if(count > 100)
                {
                    HUDController.HideShufflePopup();
                    yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.UnshuffleFinishLevelRoutine());
                    yield break;
                }

                yield return null;
            }

            // Chips whose transform lags behind their slot slide there over half a second while
            // fading out; all shuffled chips then fade back in and return to idle.
            foreach (var slot in FieldAssistant.main.allSlotsForChip)
                if (Shuffled(slot.slot))
                {
                    if (slot.chip.transform.position != slot.transform.position)
                        slot.chip.transform.DOMove(slot.chip.parentSlot.transform.position, 0.5f).SetEase(Ease.InOutQuad);
                    slot.chip.animations.PlayFadeOutAnimation(slot.chip.childAnimController, false);
                }

            yield return new WaitForSeconds(0.3f);

            foreach (var slot in FieldAssistant.main.allSlotsForChip)
                if (Shuffled(slot.slot))
                {
                    slot.chip.animations.PlayFadeInAnimation(slot.chip.childAnimController, false);
                    slot.chip.animations.PlayIdleAnimation(slot.chip.childAnimController, true);
                }

            yield return new WaitForSeconds(0.2f);
            HUDController.HideShufflePopup();

            OnShuffle.SafeCall();

            yield return new WaitForSeconds(0.5f);
            isPlaying = true;
        }

        /// <summary>
        /// A slot takes part in a shuffle only if its chip is free and both the slot and the chip
        /// allow shuffling.
        /// </summary>
        public bool Shuffled(Slot slot)
        {
            return IsChipFree(slot) && slot.ShuffleUnlocked() && slot.GetChip().ShuffleUnlocked();
        }
    }
}
