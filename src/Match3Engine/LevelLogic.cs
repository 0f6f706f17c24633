/*
 * Runs one match-3 level session on a Unity game object. Initialize reads the level balance and
 * field data to choose a move or time limit, builds the reward list, adds an energy bottle and one
 * mini-logic component per field feature, then starts a coroutine that waits for the first move
 * and watches the limit. When moves or time run out and the level is not complete, that coroutine
 * counts a fail and hands off to the no-moves or no-time sequence; ApplyGoods can later add moves,
 * time or boosters and resume the session. Bomb explosions feed the energy bottle, and a full
 * bottle drops a rainbow chip onto the field. On completion FinishLevelRoutine locks input, saves,
 * turns leftover rainbows, bombs and moves into coins unless the player skips, and passes the
 * rewards to ICoreTaskLogic handlers.
 */
namespace Match3Engine {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Assets.Scripts.Core;
    using Match3Engine.Abilities;
    using Match3Engine.Core.Chipset;
    using Match3Engine.Core.Chipset.Resource;
    using Match3Engine.Core.EventSystem;
    using EventManager = Match3Engine.Core.EventSystem.EventManager;
    using UnityEngine;
    using UnityEngine.Events;
    using Random = UnityEngine.Random;

    /// <summary>
    /// Registers itself as an ISkipRewardEventHandler only while the end-of-level conversion runs,
    /// so a skip press can cut that conversion short. It keeps its session state in protected
    /// fields so subclasses can override the virtual members and reuse the routines.
    /// </summary>
    public class LevelLogic : MonoBehaviour, ISkipRewardEventHandler {
        /// <summary>
        /// Окончание игры
        /// </summary>
        public static event Action OnFinishLevelStart;

        /// <summary>
        /// Incremented once each time the moves or timer routine ends with the level not complete,
        /// and zeroed only by ResetAll.
        /// </summary>
        public int FailsCount {
            get { return _failsCount; }
        }

        /// <summary>
        /// Starts true, is set false by ResetAll and set true again by Initialize.
        /// </summary>
        public virtual bool IsPlaying {
            get { return _playing; }
        }

        public virtual bool IsComplete {
            get { return _complete; }
        }

        public virtual bool IsFailed {
            get { return _failed; }
        }

        /// <summary>
        /// True when the balance gave a positive time and no positive move count; fixed in
        /// Initialize.
        /// </summary>
        public bool IsTimerSession { get { return _timerSession; } }
        /// <summary>
        /// Set once by ProcessFirstMove and not cleared by ResetAll, so a SoftRestart after the
        /// first move skips the first-move wait.
        /// </summary>
        public bool IsFirstMoveMaked { get; private set; }
        public virtual bool IsFinished {
            get { return _finished; }
        }

        /// <summary>
        /// Fired once from ProcessFirstMove and then cleared, so handlers added before the first
        /// move run exactly once.
        /// </summary>
        public event UnityAction OnFirstMoveMaked;
        /// <summary>
        /// Raised with the energy amount after it has been poured into the bottle.
        /// </summary>
        public event UnityAction<int> OnCollectEnergy;

        /// <summary>
        /// Written directly in a few places (for example set to 0 when time runs out), which skips
        /// the HUD update that the TimeLeft setter performs.
        /// </summary>
        protected float _timeLeft;
        protected int _movesCount;
        protected int _eventsCount;
        protected int _failsCount;
        protected bool _playing = true;
        protected bool _complete;
        protected bool _failed;
        protected bool _finished;
        protected bool _timerSession;
        /// <summary>
        /// Handles to the running limit coroutine; only one of the two is started per session,
        /// chosen by _timerSession.
        /// </summary>
        protected Coroutine _mainRoutineRef;
        protected Coroutine _timerRoutineRef;

        /// <summary>
        /// The setter pushes every new value to the HUD, so TimerRoutine's 0.1 s decrements show on
        /// screen as they happen.
        /// </summary>
        public virtual float TimeLeft {
            get { return _timeLeft; }
            set {
                _timeLeft = value;
                HUDController.SetTimeLeft(_timeLeft);
            }
        }

        /// <summary>
        /// The setter pushes the value to the HUD; in a timer session it holds int.MaxValue so the
        /// move limit never ends the level.
        /// </summary>
        public virtual int MovesCount {
            get { return _movesCount; }
            set {
                _movesCount = value;
                HUDController.SetMovesCount(_movesCount);
            }
        }

        /// <summary>
        /// Initialize increments this once per call and ResetAll zeroes it, so it counts
        /// initializations since the last reset.
        /// </summary>
        public virtual int EventCount {
            get { return _eventsCount; }
            set { _eventsCount = value; }
        }

        /// <summary>
        /// Exposes the live reward list, so changes made by callers are seen by FinishLevelRoutine
        /// when it sends the rewards.
        /// </summary>
        public List<Match3Level.LevelReward> Rewards {
            get { return rewards; }
        }

        /// <summary>
        /// Both values are read from the energy bottle, which Initialize creates on the first,
        /// non-reInit call.
        /// </summary>
        public float EnergyFillAmount {
            get { return _energyBottle.Liquid; }
        }

        public float MaxEnergyFillAmount {
            get { return _energyBottle.MaxLiquid; }
        }

        /// <summary>
        /// Returns the first registered mini-logic that is a T, or null when none is registered;
        /// miniLogics exists only after Initialize.
        /// </summary>
        public T GetMatch3MiniLogic<T>() where T : LevelMiniLogic {
            return miniLogics.Find(x => x is T) as T;
        }

        /// <summary>
        /// Reports whether the player pressed skip during the end-of-level conversion; Initialize
        /// clears it.
        /// </summary>
        public bool isSkipped {
            get { return _skipReward; }
        }

        /// <summary>
        /// Rebuilt from scratch on each Initialize and always ends with the dragon-rocket and
        /// blacklist modules, so it is never empty after Initialize.
        /// </summary>
        protected List<LevelMiniLogic> miniLogics;

        /// <summary>
        /// Not cleared by Initialize, so on a reInit the coin amounts from the new balance are
        /// added to the existing entries.
        /// </summary>
        protected List<Match3Level.LevelReward> rewards = new List<Match3Level.LevelReward>();
        /// <summary>
        /// Baseline used to detect the first move: the limit routines treat any difference between
        /// _movesCount and this value as a move having been made.
        /// </summary>
        protected int _startMovesCount;
        /// <summary>
        /// When set, FinishLevelRoutine marks the level finished and then stops before any input
        /// lock, saving or reward handling.
        /// </summary>
        internal bool __debugMode;

        /// <summary>
        /// Проверка на количество оставшихся ходов для окончания игры.
        /// Осуществляет контроль за завершением игры при падении колличества шагов до нуля, на основе контроля флага IsPlaying.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator MainRoutine() {
            // Yields a frame while the move count still equals the baseline; as soon as it
            // differs, ProcessFirstMove sets IsFirstMoveMaked and the loop ends without yielding
            // again.
            while (!IsFirstMoveMaked) {
                if (_movesCount == _startMovesCount)
                    yield return null;
                else
                    ProcessFirstMove();
            }

            // Polls once per frame until the moves drop to zero or below.
            while (0 < MovesCount) {
                yield return null;
            }

            // Input is locked before waiting, so no new move can start while the field settles and
            // completion is decided.
            ControlAssistant.LockInput();
            // Waits through Utils.WaitFor on SessionAssistant.main.CanIFinish, so cascades still
            // running after the last move can still complete the level.
            yield return Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.5f);
            // Only a level that is still incomplete after the field settles counts as failed; a
            // completed level is left to the finish flow.
            if (!IsComplete) {
                // Clamped to 0 through the setter so the HUD shows zero, and the handle is cleared
                // because this routine is about to end.
                MovesCount = 0;
                _failsCount++;
                _mainRoutineRef = null;
                StartCoroutine(NoMovesRoutine());
            }
        }

        protected virtual IEnumerator TimerRoutine() {
            // Same first-move wait as MainRoutine; in a timer session both _movesCount and the
            // baseline are int.MaxValue, so a decremented move count still marks the first move.
            while (!IsFirstMoveMaked) {
                if (_movesCount == _startMovesCount)
                    yield return 0;
                else
                    ProcessFirstMove();
            }

            // One cached wait object is reused for every tick, and each 0.1 s tick removes 0.1
            // from TimeLeft; a 30 s limit takes about 300 ticks.
            WaitForSeconds wait_100 = new WaitForSeconds(0.1f);
            // The loop exits on the first value at or below zero, which can be slightly negative
            // because of float steps.
            while (0f < TimeLeft) {
                yield return wait_100;
                TimeLeft -= 0.1f;
            }

            ControlAssistant.LockInput();
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.5f));
            // As in MainRoutine, time running out counts as a fail only if the level did not
            // complete while the field settled.
            if (!IsComplete) {
                _timeLeft = 0f;
                _failsCount++;
                _timerRoutineRef = null;
                StartCoroutine(NoTimeRoutine());
            }
        }

        /// <summary>
        /// With reInit false the bottle is created and its events are wired to EventManager
        /// notifications; with reInit true the existing bottle, its capacity and the current move
        /// count are kept, and a bottle that is already full fires its fill handling again. Each
        /// call subscribes one more FirstMove notifier to OnFirstMoveMaked.
        /// </summary>
        public virtual void Initialize(Match3Level.FieldData fd, bool reInit = false) {
            _skipReward = false;
            if (!reInit) {
                _energyBottle = gameObject.AddComponent<EnergyBottle>();
                _energyBottle.OnBottleLiquidChange += (bottle) => {
                    EventManager.Notify<IBottleHandler>(x => x.OnChange(bottle));
                };
                _energyBottle.OnBottleFill += OnEnergyBottleFill;
                _energyBottle.OnBottleFill += (bottle) => {
                    EventManager.Notify<IBottleHandler>(x => x.OnFill(bottle));
                };
                _energyBottle.OnBottleFillingStart += (bottle) => {
                    EventManager.Notify<IBottleHandler>(x => x.OnStartFilling(bottle));
                };
                _energyBottle.OnBottleFillingFinish += (bottle) => {
                    EventManager.Notify<IBottleHandler>(x => x.OnFinishFilling(bottle));
                };
            }

            OnFirstMoveMaked += () => {
                EventManager.Notify<ICoreTaskLogic>(x => x.FirstMove());
            };
            // Tells the game controller a match-3 level has been entered before the limits are set
            // up.
            MonoSingleton<GameController>.Instance.Match3Entered(true);
            var balance = LevelLoadController.currLevelBalance;
            if (balance != null) {
                // Moves are taken from the balance only on the first initialization; time is
                // always refreshed from the balance.
                if (!reInit)
                    _movesCount = balance.steps;
                _timeLeft = balance.time;
                if (!reInit)
                    _energyBottle.SetMaxLiquid(balance.capacity);
                else if (_energyBottle.Full)
                    OnEnergyBottleFill(_energyBottle);
                // A balance capacity of zero or less falls back to a bottle of 20.
                if (!reInit && _energyBottle.MaxLiquid <= 0)
                    _energyBottle.SetMaxLiquid(20);
                // When the balance lists rewards, each is copied into the list and the balance's
                // coin amount replaces the count of the listed Coins entry; with no listed Coins
                // entry the amount is added to an existing Coins reward or becomes a new one.
                if (0 < balance.levelRewards.Length) {
                    Match3Level.LevelReward coins = null;
                    for (int i = 0; i < balance.levelRewards.Length; i++) {
                        Match3Level.LevelReward reward = balance.levelRewards[i];
                        rewards.Add(reward);
                        if (reward.type == SoftCurrencyType.Coins) {
                            coins = reward;
                        }
                    }

                    if (coins != null)
                        coins.count = balance.coins;
                    else {
                        if (rewards.Find(x => x.type == SoftCurrencyType.Coins) != null) {
                            rewards.Find(x => x.type == SoftCurrencyType.Coins).count += balance.coins;
                        }
                        else {
                            rewards.Add(new Match3Level.LevelReward() {type = SoftCurrencyType.Coins, count = balance.coins});
                        }
                    }
                }
                else {
                    if (balance.coins != 0) {
                        if (rewards.Find(x => x.type == SoftCurrencyType.Coins) != null) {
                            rewards.Find(x => x.type == SoftCurrencyType.Coins).count += balance.coins;
                        }
                        else {
                            rewards.Add(new Match3Level.LevelReward() {type = SoftCurrencyType.Coins, count = balance.coins});
                        }
                    }

                    if (!balance.withoutReward) {
                        if (rewards.Find(x => x.type == SoftCurrencyType.Stars) == null) {
                            rewards.Add(new Match3Level.LevelReward() {type = SoftCurrencyType.Stars, count = 1});
                        }
                    }
                }
            }
            else {
                // Without a balance the bottle gets a capacity of 20 and 50 coins are added to the
                // Coins reward, creating it if needed.
                if (!reInit)
                    _energyBottle.SetMaxLiquid(20);
                if (rewards.Find(x => x.type == SoftCurrencyType.Coins) != null) {
                    rewards.Find(x => x.type == SoftCurrencyType.Coins).count += 50;
                }
                else {
                    rewards.Add(new Match3Level.LevelReward() {type = SoftCurrencyType.Coins, count = 50});
                }
            }

            // The mode is decided before the default below: steps 0 with time 60 gives a timer
            // session, steps 25 with time 60 gives a moves session and ignores the time.
            _timerSession = 0f < _timeLeft && 0 >= _movesCount;
            // Counts this initialization; playing is switched back on because ResetAll turns it
            // off.
            _eventsCount++;
            _playing = true;

            // Each feature block below first destroys any component of the same type left on the
            // object, then adds and initializes a fresh one; Unity's Destroy takes effect after
            // the current frame, so the old and new components briefly coexist.
            miniLogics = new List<LevelMiniLogic>();

            // Chosen when any cell has a positive yogurt value, as HasCoral checks.
            if (HasCoral(fd)) {
                HoneyMiniLogic hml = gameObject.GetComponent<HoneyMiniLogic>();
                if (hml != null) {
                    Destroy(hml);
                }

                hml = gameObject.AddComponent<HoneyMiniLogic>();
                hml.Initialize(fd);
                miniLogics.Add(hml);
            }

            if (HasWhaleKiller(fd)) {
                WhaleKillerMiniLogic wkml = gameObject.GetComponent<WhaleKillerMiniLogic>();
                if (wkml != null) {
                    Destroy(wkml);
                }

                wkml = gameObject.AddComponent<WhaleKillerMiniLogic>();
                wkml.Initialize(fd);
                miniLogics.Add(wkml);
            }

            // Jam, nuts, photo fragments and lizard settings each need non-null data with a
            // positive total, max, length or max-on-field before their mini-logic is added.
            if (fd.jam != null && 0 < fd.jam.total) {
                JuiceMiniLogic jml = gameObject.GetComponent<JuiceMiniLogic>();
                if (jml != null) {
                    Destroy(jml);
                }

                jml = gameObject.AddComponent<JuiceMiniLogic>();
                jml.Initialize(fd);
                miniLogics.Add(jml);
            }

            if (fd.nuts != null && 0 < fd.nuts.max) {
                NutsMiniLogic nml = gameObject.GetComponent<NutsMiniLogic>();
                if (nml != null) {
                    Destroy(nml);
                }

                nml = gameObject.AddComponent<NutsMiniLogic>();
                nml.Initialize(fd);
                miniLogics.Add(nml);
            }

            if (fd.photoFragments != null && 0 < fd.photoFragments.Length) {
                HiddenElemMiniLogic hiddenElemMiniLogic = gameObject.GetComponent<HiddenElemMiniLogic>();
                if (hiddenElemMiniLogic != null) {
                    Destroy(hiddenElemMiniLogic);
                }

                hiddenElemMiniLogic = gameObject.AddComponent<HiddenElemMiniLogic>();
                hiddenElemMiniLogic.Initialize(fd);
                miniLogics.Add(hiddenElemMiniLogic);
            }

            if (fd.lizardSettings != null && 0 < fd.lizardSettings.maxOnField) {
                LizardMiniLogic lml = gameObject.GetComponent<LizardMiniLogic>();
                if (lml != null) {
                    Destroy(lml);
                }

                lml = gameObject.AddComponent<LizardMiniLogic>();
                lml.Initialize(fd);
                miniLogics.Add(lml);
            }

            // Corn settings enable their mini-logic when either the chance or the max is non-zero.
            if (fd.cornSettings != null) {
                if (0 != fd.cornSettings.chance || 0 != fd.cornSettings.max) {
                    FireworkMiniLogic fml = gameObject.GetComponent<FireworkMiniLogic>();
                    if (fml != null) {
                        Destroy(fml);
                    }

                    fml = gameObject.AddComponent<FireworkMiniLogic>();
                    fml.Initialize(fd);
                    miniLogics.Add(fml);
                }
            }

            if (HasTransporter(fd)) {
                TransporterMiniLogic tml = gameObject.GetComponent<TransporterMiniLogic>();
                if (tml != null) {
                    Destroy(tml);
                }

                tml = gameObject.AddComponent<TransporterMiniLogic>();
                tml.Initialize(fd);
                miniLogics.Add(tml);
            }

            // These three settings are read without a null check, so the field data must always
            // carry them.
            if (0 < fd.coloredUmbrellaSettings.maxAmount) {
                ColoredUmbrellaMiniLogic culm = gameObject.GetComponent<ColoredUmbrellaMiniLogic>();
                if (culm != null) {
                    Destroy(culm);
                }

                culm = gameObject.AddComponent<ColoredUmbrellaMiniLogic>();
                culm.Initialize(fd);
                miniLogics.Add(culm);
            }

            if (0 < fd.hazelnutSettings.maxAmount) {
                HazelnutMiniLogic hnml = gameObject.GetComponent<HazelnutMiniLogic>();
                if (hnml != null) {
                    Destroy(hnml);
                }

                hnml = gameObject.AddComponent<HazelnutMiniLogic>();
                hnml.Initialize(fd);
                miniLogics.Add(hnml);
            }

            if (0 < fd.soapBubbleSettings.maxAmount) {
                SoapBubbleMiniLogic sbml = gameObject.GetComponent<SoapBubbleMiniLogic>();
                if (sbml != null) {
                    Destroy(sbml);
                }

                sbml = gameObject.AddComponent<SoapBubbleMiniLogic>();
                sbml.Initialize(fd);
                miniLogics.Add(sbml);
            }

            if (HasSoapBubblesBottle(fd)) {
                SoapBubblesBottleMiniLogic sbbml = gameObject.GetComponent<SoapBubblesBottleMiniLogic>();
                if (sbbml != null) {
                    Destroy(sbbml);
                }

                sbbml = gameObject.AddComponent<SoapBubblesBottleMiniLogic>();
                sbbml.Initialize(fd);
                miniLogics.Add(sbbml);
            }

            if (HasFruitBox(fd)) {
                FruitBoxMiniLogic fbml = gameObject.GetComponent<FruitBoxMiniLogic>();
                if (fbml != null) {
                    Destroy(fbml);
                }

                fbml = gameObject.AddComponent<FruitBoxMiniLogic>();
                fbml.Initialize(fd);
                miniLogics.Add(fbml);
            }

            // On a reInit an existing seamless mini-logic is kept as it is and only re-registered;
            // it is recreated and initialized when none exists or on a first initialization.
            if (fd.nextLevelSettings.nextLevels != null && 0 < fd.nextLevelSettings.nextLevels.Length) {
                SeamlessMatch3MiniLogic snml = gameObject.GetComponent<SeamlessMatch3MiniLogic>();
                if (snml == null || !reInit) {
                    if (!reInit) {
                        Destroy(snml);
                    }

                    snml = gameObject.AddComponent<SeamlessMatch3MiniLogic>();
                    snml.Initialize(fd);
                }

                miniLogics.Add(snml);
            }

            // Both limits at zero or below would end the level at once, so it falls back to 50
            // moves; _timerSession was already computed as false for this case.
            if (0 >= _movesCount && 0 >= _timeLeft) {
                _movesCount = 50;
                Debug.Log("<color=red>Incorrect level limits! set to default moves 50</color>");
            }

            // Timer sessions set moves and the baseline to int.MaxValue so the move limit never
            // triggers, then start the timer routine.
            if (_timerSession) {
                TimeLeft = _timeLeft;
                MovesCount = _startMovesCount = int.MaxValue;
                _timerRoutineRef = StartCoroutine(TimerRoutine());
            }
            else {
                // Moves sessions record the starting count as the first-move baseline and replace
                // any previous MainRoutine before starting a new one.
                MovesCount = _startMovesCount = _movesCount;
                if (_mainRoutineRef != null) {
                    StopCoroutine(_mainRoutineRef);
                }

                _mainRoutineRef = StartCoroutine(MainRoutine());
            }

            // The dragon-rocket and blacklist modules are added on every initialization, whatever
            // the field data holds.
            DragonRocketMiniLogic drml = gameObject.GetComponent<DragonRocketMiniLogic>();
            if (drml != null) {
                Destroy(drml);
            }

            miniLogics.Add(gameObject.AddComponent<DragonRocketMiniLogic>());
            BlacklistModule blml = gameObject.GetComponent<BlacklistModule>();
            if (blml != null) {
                Destroy(blml);
            }

            miniLogics.Add(gameObject.AddComponent<BlacklistModule>());

            // Tells the HUD which limit to display.
            HUDController.SetTimeLimitMode(_timerSession);
        }

        /// <summary>
        /// Adds honey, whale-killer, lizard and soap-bubble-bottle mini-logics only when none of
        /// that type is registered yet and the field data now calls for it; unlike Initialize, it
        /// leaves existing components in place.
        /// </summary>
        public void CheckMiniLogickRepeatedly(Match3Level.FieldData fd) {
            if (!miniLogics.Exists(x => x is HoneyMiniLogic) && HasCoral(fd)) {
                HoneyMiniLogic hml = gameObject.AddComponent<HoneyMiniLogic>();
                hml.Initialize(fd);
                miniLogics.Add(hml);
            }

            if (!miniLogics.Exists(x => x is WhaleKillerMiniLogic) && HasWhaleKiller(fd)) {
                WhaleKillerMiniLogic wkml = gameObject.AddComponent<WhaleKillerMiniLogic>();
                wkml.Initialize(fd);
                miniLogics.Add(wkml);
            }

            if (!miniLogics.Exists(x => x is LizardMiniLogic) && fd.lizardSettings != null && fd.lizardSettings.maxOnField > 0) {
                LizardMiniLogic lml = gameObject.AddComponent<LizardMiniLogic>();
                lml.Initialize(fd);
                miniLogics.Add(lml);
            }

            if (!miniLogics.Exists(x => x is SoapBubblesBottleMiniLogic) && HasSoapBubblesBottle(fd)) {
                SoapBubblesBottleMiniLogic sbbml = gameObject.AddComponent<SoapBubblesBottleMiniLogic>();
                sbbml.Initialize(fd);
                miniLogics.Add(sbbml);
            }
        }

        /// <summary>
        /// Returns true at the first cell in any line with a positive yogurt value; an empty field
        /// returns false.
        /// </summary>
        protected bool HasCoral(Match3Level.FieldData fd) {
            foreach (Match3Level.LineData line in fd.lines) {
                foreach (Match3Level.CellData cell in line.cells) {
                    if (0 < cell.yogurt) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first cell whose id is 1025.
        /// </summary>
        protected bool HasWhaleKiller(Match3Level.FieldData fd) {
            foreach (Match3Level.LineData line in fd.lines) {
                foreach (Match3Level.CellData cell in line.cells) {
                    if (1025 == cell.id) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first cell flagged as a stream cell.
        /// </summary>
        protected bool HasTransporter(Match3Level.FieldData fd) {
            foreach (Match3Level.LineData line in fd.lines) {
                foreach (Match3Level.CellData cell in line.cells) {
                    if (cell.streamCel) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first cell flagged as a fruit box.
        /// </summary>
        protected bool HasFruitBox(Match3Level.FieldData fd) {
            foreach (Match3Level.LineData line in fd.lines) {
                foreach (Match3Level.CellData cell in line.cells) {
                    if (cell.isFruitBox) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first cell whose id is 1032.
        /// </summary>
        protected bool HasSoapBubblesBottle(Match3Level.FieldData fd) {
            foreach (Match3Level.LineData line in fd.lines) {
                foreach (Match3Level.CellData cell in line.cells) {
                    if (1032 == cell.id) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when every registered mini-logic reports complete; it stops at the
        /// first incomplete one.
        /// </summary>
        protected virtual bool IsAllMiniLogicsComplete() {
            foreach (LevelMiniLogic miniLogic in miniLogics) {
                if (!miniLogic.IsComplete) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stops whichever limit routine is running and starts the one for the current mode again;
        /// IsFirstMoveMaked stays as it was, so after a first move the new routine goes straight to
        /// watching the limit.
        /// </summary>
        public virtual void SoftRestart() {
            if (_mainRoutineRef != null) {
                StopCoroutine(_mainRoutineRef);
            }

            if (_timerRoutineRef != null) {
                StopCoroutine(_timerRoutineRef);
            }

            if (_timerSession)
                _timerRoutineRef = StartCoroutine(TimerRoutine());
            else
                _mainRoutineRef = StartCoroutine(MainRoutine());
        }

        /// <summary>
        /// Raising the baseline together with the moves keeps _movesCount equal to _startMovesCount
        /// before the first move, so the bonus is not mistaken for a move.
        /// </summary>
        public void AddExtraMoves(int value) {
            _startMovesCount += value;
            SessionAssistant.MovesCount += value;
        }

        /// <summary>
        /// Инициализация параметров класса
        /// </summary>
        public virtual void ResetAll() {
            // Stops every coroutine on this component, including running fly, chain and conversion
            // routines, before the state is zeroed.
            StopAllCoroutines();

            _timeLeft = 0f;
            _movesCount = 0;
            _eventsCount = 0;
            _failsCount = 0;
            _playing = false;
            _complete = false;
            _failed = false;
            _finished = false;
            // Empties the energy bottle and resets each registered mini-logic; the reward list,
            // the timer mode and the first-move flag are left as they are.
            _energyBottle.ResetBottle();
            foreach (LevelMiniLogic miniLogic in miniLogics) {
                miniLogic.ResetAll();
            }
        }

        protected virtual void OnDestroy() {
            // Walks backwards so RemoveAt never shifts an entry that has not been visited yet.
            for (int i = miniLogics.Count - 1; 0 <= i; i--) {
                Destroy(miniLogics[i]);
                miniLogics.RemoveAt(i);
            }

            Destroy(_energyBottle);
        }

        /// <summary>
        /// Создание энергии за счет подрыва колбочек
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="energy"></param>
        /// <returns></returns>
        protected IEnumerator CollectEnergyFromBombs(Transform trans, int energy) {
            // A chip that is already gone gives no energy.
            if (trans == null) {
                yield break;
            }

            // Raises the processing counter for the flight and lowers it right after the energy is
            // added, before waiting on the particles, so the trailing particles do not keep it
            // raised.
            SessionAssistant.main.processing++;
            Vector3 slotPos = HUDController.GetEnergyBar().flyEnergyTarget.position;
            GameObject flyEnergy = ContentAssistant.main.GetItem("FlyEnergy");
            // The orb starts at the chip's x and y but takes the energy bar target's z, so it
            // flies in the bar's depth plane.
            flyEnergy.transform.position = new Vector3(trans.position.x, trans.position.y, slotPos.z);
            flyEnergy.transform.localScale = Vector3.one * 0.2f;
            // The flight starts in a random direction and the animation helper returns its
            // duration, which is waited before the energy is counted.
            float flyDuration = AnimationAssistant.main.CollectCoinFlyTo(flyEnergy.transform, slotPos, Utils.Rotate2DVec(Vector3.down, Random.Range(0, 360)) * 2f,
                8);
            yield return new WaitForSeconds(flyDuration);
            AudioAssistant.Shot("ScaleRainbow");
            ParticleSystem system = flyEnergy.GetComponentInChildren<ParticleSystem>();
            // Emission is stopped rather than the object destroyed, so particles already in the
            // air fade out before Destroy runs after the system's duration.
            StopEmission(system);
            // Adding liquid can fill the bottle, which starts SpentEnergyRoutine through
            // OnEnergyBottleFill.
            _energyBottle.AddLiquid(energy);
            EventHelper.SafeCall(OnCollectEnergy, energy);
            SessionAssistant.main.processing--;
            yield return new WaitForSeconds(system.main.duration);
            Destroy(flyEnergy);
        }

        /// <summary>
        /// Each coin flies on its own and adds one coin to collect slot 12 shortly after it lands;
        /// when the HUD has no position for slot 12, no coins are created or counted.
        /// </summary>
        protected void CollectCoinsFromBombs(Transform trans, int coinsCount) {
            if (trans == null) {
                return;
            }

            Vector3? slotPos = HUDController.GetCollectPanelSlotPos(12);
            if (slotPos != null) {
                for (int i = 0; i < coinsCount; i++) {
                    GameObject flyCoin = ContentAssistant.main.GetItem("FlyCoin");
                    flyCoin.transform.position = trans.position;
                    flyCoin.transform.localScale = Vector3.one * 0.2f;
                    Vector3 rnd = Utils.Rotate2DVec(Vector3.down, Random.Range(0, 360));
                    float flyDuration = AnimationAssistant.main.CollectCoinFlyTo(flyCoin.transform, (Vector3) slotPos, Utils.Rotate2DVec(Vector3.down, Random.Range(0, 360)) * 2,
                        5);
                    // The extra 0.1 s lets the flight finish before the value is added and the
                    // coin object destroyed.
                    StartCoroutine(AddCollectSlotValue(flyCoin, 12, 1, flyDuration + 0.1f));
                }
            }
        }

        /// <summary>
        /// Groups explosions by the move count at the moment they happen. The first bomb of a new
        /// count starts a chain of 1 at its position; each further bomb with the same count adds
        /// its position to a running sum and lengthens the chain, and the second bomb sets the
        /// chain flag and starts the watcher routine once.
        /// </summary>
        protected void CheckForExplosionChain(Bomb bomb) {
            if (MovesCount != _lastChainMovesCount) {
                _lastChainMovesCount = MovesCount;
                _chainLength = 1;
                _lastExplosionPos = bomb.transform.position;
                _hasExplosionChain = false;
            }
            else {
                _lastExplosionPos += bomb.transform.position;
                _chainLength++;
                if (_chainLength == 2) {
                    _hasExplosionChain = true;
                    StartCoroutine(ExplosionChainRoutine(MovesCount));
                }
            }
        }

        /// <summary>
        /// Polls every 0.055 s; a longer chain within the same move takes a new snapshot and resets
        /// the quiet counter, while four polls in a row without growth (about 0.22 s) end the wait.
        /// </summary>
        protected IEnumerator ExplosionChainRoutine(int movesCount) {
            int chainPrevLength = _chainLength;
            Vector3 explosionPos = _lastExplosionPos;
            int checks = 0;
            while (true) {
                // Пока идет процесс поджига бомб
                yield return new WaitForSeconds(0.055f);
                if (chainPrevLength < _chainLength && MovesCount == movesCount) {
                    explosionPos = _lastExplosionPos;
                    chainPrevLength = _chainLength;
                    checks = 0;
                }
                else if (3 < ++checks) {
                    break;
                }
            }

            // The flag is cleared only if no new move started meanwhile, because a new move
            // already resets the chain state.
            if (MovesCount == movesCount) {
                _hasExplosionChain = false;
            }

            // Reports the average position of the chain's bombs: positions (0,0), (2,0) and (4,0)
            // sum to (6,0) and divide by 3 to give (2,0). The length is capped at 5, so a chain of
            // 7 is reported as 5.
            Vector3 pos = explosionPos / chainPrevLength;
            int length = Mathf.Clamp(chainPrevLength, 0, 5);
            EventManager.Notify<ICoreTaskLogic>(x => x.ExplosiveChainEnd(pos, length));
        }

        /// <summary>
        /// Проверка какие элементы были собраны
        /// </summary>
        /// <param name="id">ID предмета </param>
        /// <returns></returns>
        public virtual bool CollectionItem(int id) {
            // Base behaviour: no item is collected; subclasses override it.
            return false;
        }

        /// <summary>
        /// Base behaviour: every item may be replaced.
        /// </summary>
        public virtual bool CanReplaceItem(int id) {
            return true;
        }

        /// <summary>
        /// Процессинг наград(монеты,энергия и тд.) полученных за миссию
        /// </summary>
        /// <param name="goods">лутбокса с наградами</param>
        /// <returns></returns>
        public virtual bool ApplyGoods(Goods goods) {
            // A bundle notifies booster handlers once per booster type with a positive count,
            // places that many powerups or rainbows on random chips, adds hammers to the game
            // controller, refreshes three booster buttons, then extends time or moves for the
            // current mode and continues the session if that limit is now above zero. It always
            // returns true.
            if (goods is ExtraBundle) {
                ExtraBundle bundle = goods as ExtraBundle;
                EventManager.Notify<IBoosterHandler>(x => {
                    if (bundle.BombsCount > 0) {
                        x.UseBooster(BoosterType.Bomb, bundle.BombsCount, null);
                    }
                });
                EventManager.Notify<IBoosterHandler>(x => {
                    if (bundle.DynamiteCount > 0) {
                        x.UseBooster(BoosterType.Dynamite, bundle.DynamiteCount, null);
                    }
                });
                EventManager.Notify<IBoosterHandler>(x => {
                    if (bundle.WarheadsCount > 0) {
                        x.UseBooster(BoosterType.Warhead, bundle.WarheadsCount, null);
                    }
                });
                EventManager.Notify<IBoosterHandler>(x => {
                    if (bundle.LightningCount > 0) {
                        x.UseBooster(BoosterType.Lightning, bundle.LightningCount, null);
                    }
                });
                // The powerup argument is 1 for bombs, 2 for dynamite and 3 for warheads, one
                // replacement per unit of each count.
                for (int i = 0; i < bundle.BombsCount; i++) {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(1, true);
                }

                for (int i = 0; i < bundle.DynamiteCount; i++) {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(2, true);
                }

                for (int i = 0; i < bundle.WarheadsCount; i++) {
                    FieldAssistant.main.ReplaceRandomChipToPowerup(3, true);
                }

                for (int i = 0; i < bundle.LightningCount; i++) {
                    FieldAssistant.main.ReplaceRandomChipToRainbow();
                }

                if (0 < bundle.HammerCount) {
                    MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, bundle.HammerCount);
                }

                MonoSingleton<HUDController>.Instance.hammerButton.Refresh();
                MonoSingleton<HUDController>.Instance.crossRocketButton.Refresh();
                MonoSingleton<HUDController>.Instance.gloveButton.Refresh();
                if (_timerSession) {
                    TimeLeft += bundle.TimeAdd;
                    if (0 < TimeLeft) {
                        SessionAssistant.main.ContinueSession();
                    }
                }
                else {
                    SessionAssistant.MovesCount += bundle.MovesCount;
                    if (0 < MovesCount) {
                        SessionAssistant.main.ContinueSession();
                    }
                }

                return true;
            }

            // Extra time is added through the setter, which updates the HUD, and the session
            // continues only if the total is now positive.
            if (goods is ExtraTime) {
                TimeLeft += (goods as ExtraTime).Count;
                if (0 < TimeLeft) {
                    SessionAssistant.main.ContinueSession();
                }

                return true;
            }

            // When the added moves land in this MovesCount, a value equal to the added amount
            // means it was zero before (0 + 5 = 5), so only a session stopped for lack of moves is
            // continued; 3 + 5 = 8 leaves a running session alone.
            if (goods is ExtraMoves) {
                int countMoves = (goods as ExtraMoves).Count;
                SessionAssistant.MovesCount += countMoves;
                if (MovesCount == countMoves && !SessionAssistant.logic.IsFinished) {
                    SessionAssistant.main.ContinueSession();
                }

                return true;
            }

            // The lizard mini-logic is found through Unity's object-to-bool conversion; the
            // lizards are moved down by the given count and the session continues unless the
            // lizard logic reports failure. This branch returns false, as do goods of any other
            // type.
            if (goods is ReturnLizards) {
                if (miniLogics.Find(x => x is LizardMiniLogic)) {
                    LizardMiniLogic lml = miniLogics.Find(x => x is LizardMiniLogic) as LizardMiniLogic;
                    lml.MoveLizardsDown((goods as ReturnLizards).Count);
                    if (!lml.IsFailed) {
                        SessionAssistant.main.ContinueSession();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Переход в главный экран и завершение серии из матч3
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator NoMovesRoutine() {
            // Waits for the field to become idle before pausing the session, then tells the game
            // controller the level is no longer started or entered, and finally runs the no-moves
            // sequence of the ICoreTaskLogic handlers.
            yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 0.05f);
            SessionAssistant.main.PauseSession();
            if (MonoSingleton<GameController>.HasInstance) {
                MonoSingleton<GameController>.Instance.Match3LevelStarted(false);
                MonoSingleton<GameController>.Instance.Match3Entered(false);
            }

            yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.NoMovesRoutine());
        }

        protected virtual IEnumerator NoTimeRoutine() {
            // Same steps as NoMovesRoutine, plus hiding the field over one second before the
            // no-time sequence runs.
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIWait, 0.5f));
            SessionAssistant.main.PauseSession();
            if (MonoSingleton<GameController>.HasInstance) {
                MonoSingleton<GameController>.Instance.Match3LevelStarted(false);
                MonoSingleton<GameController>.Instance.Match3Entered(false);
            }

            yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine(1f));
            yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.NoTimeRoutine());
        }

        /// <summary>
        /// Starts the finish routine once the level is complete; the finished flag keeps a second
        /// call from starting another.
        /// </summary>
        public void CheckComplete() {
            if (IsComplete && !IsFinished) {
                StartCoroutine(FinishLevelRoutine());
            }
        }

        /// <summary>
        /// Marks every task of the current CollectLevelLogic as fully collected and then runs the
        /// normal finish routine; it does nothing once the level is finished.
        /// </summary>
        public void ForceFinish() {
            if (!_finished) {
                List<CollectingTask> tasks = (SessionAssistant.logic as CollectLevelLogic).TaskList;
                for (int i = 0; i < tasks.Count; i++) {
                    tasks[i].Collected = tasks[i].Need;
                }

                StartCoroutine(FinishLevelRoutine());
            }
        }

        /// <summary>
        /// Завершение маьчей с положительным результатом
        /// </summary>
        /// <returns></returns>
        protected IEnumerator FinishLevelRoutine() {
            // The flag is set at once, before any yield, so a second start in the same frame exits
            // here and the finish runs only once.
            if (_finished) {
                yield break;
            }

            _finished = !_finished;
            // Closes any tutorial popup and stops its coroutines so it cannot interfere with the
            // end sequence.
            if (FUEController.fueInProgress != null) {
                FUEController.fueInProgress.popup.HideWindowImmediately();
                FUEController.fueInProgress.StopAllCoroutines();
            }

            if (__debugMode) {
                yield break;
            }

            if (OnFinishLevelStart != null) OnFinishLevelStart();

            // From here input is locked, the booster lock buttons are hidden, the game controller
            // is told the level ended and all storage is saved before rewards are touched.
            ControlAssistant.LockInput();
            HUDController.HiddenLockBoosterButton(true);
            if (MonoSingleton<GameController>.HasInstance) {
                MonoSingleton<GameController>.Instance.Match3LevelStarted(false);
                MonoSingleton<GameController>.Instance.Match3Entered(false);
            }

            if (MonoSingleton<StorageController>.HasInstance) {
                MonoSingleton<StorageController>.Instance.SaveAll(true);
            }

            // Handlers receive the reward list before the conversion adds coins to it, and again
            // after the conversion below.
            EventManager.Notify<ICoreTaskLogic>(x => x.SendRewardsBeforeConvert(rewards));
            yield return new WaitUntil(() => SessionAssistant.main.CanIFinish());
            // If the finish chipset resource loads, it replaces the current chip set for the end
            // sequence.
            ChipsetResource finishChipset = ResourceManager.GetResource<ChipsetResource>("Match3/ChipsetResource");
            if (finishChipset) {
                ChipSet.SetChipset(finishChipset.GetChipSet());
            }

            // A timer session only stops its timer and skips conversion; a moves session stops
            // MainRoutine, listens for skip presses, hides the other buttons and converts
            // leftovers into rewards while the skip button is shown.
            if (_timerSession) {
                StopCoroutine(_timerRoutineRef);
                _timerRoutineRef = null;
            } else {
                StopCoroutine(_mainRoutineRef);
                _mainRoutineRef = null;
                EventManager.AddHandler(this);
                HUDController.HideBoosterButton();
                HUDController.HideLightingButton();
                MonoSingleton<HUDController>.Instance.SettingsPanelTrans.HideElement();
                HUDController.ShowSkipEndButton();
                yield return ConvertToRewardRoutine();
                EventManager.RemoveHandler(this);
                HUDController.HideSkipEndButton();
            }

            // The idle wait is skipped after a skip press so the end screen follows right away.
            if (!_skipReward) {
                yield return Utils.WaitFor(SessionAssistant.main.CanIWait, 1f);
            }

            yield return MonoSingleton<FieldCamera>.Instance.HideFieldRoutine(5f);
            EventManager.Notify<ICoreTaskLogic>(x => x.SendRewardsAfterConvert(rewards));
            // Builds the analytics step name from the current level, for example level_3_win for
            // level 3.
            string trackId = $"level_{LevelLoadController.CurrentLevel}_win";
            MonoSingleton<AnalyticsController>.Instance.Call<ITutorialHandler>(x => x.TutorialSequence(trackId));
            // The session ends only after the rewards have been sent, and the booster buttons are
            // unlocked again before the final ICoreTaskLogic finish sequence.
            SessionAssistant.main.EndSession();
            HUDController.HiddenLockBoosterButton(false);
            yield return new WaitForEndOfFrame();
            yield return EventManager.GetSequence<ICoreTaskLogic>(x => x.FinishLevelRoutine());
        }

        /// <summary>
        /// Base behaviour: nothing is collected; subclasses override it.
        /// </summary>
        public virtual bool Collect(CollectItemData data) {
            return false;
        }

        /// <summary>
        /// Once the level is complete any chip pays out coins instead of energy. Before that only
        /// bombs give energy: the first bomb of a move gives the base amount and each later bomb in
        /// the same move gives 1.2 times it, rounded, so 5 becomes 6.
        /// </summary>
        public virtual void CollectEnergy<T>(int energy, T chip) where T : MonoBehaviour {
            if (IsComplete) {
                CollectCoinsFromBombs(chip.transform, Constants.GetCoinsByChip(chip));
            }
            else if (chip is Bomb) {
                // учитываем для подсчета цепных бомб (сбор энергии со всех бомб, взорвавшихся за 1 ход, кроме первой) 
                CheckForExplosionChain(chip as Bomb);
                StartCoroutine(CollectEnergyFromBombs(chip.transform, _hasExplosionChain ? Mathf.RoundToInt(energy * 1.2f) : energy));
            }
        }

        /// <summary>
        /// Energy from a plain position is ignored once the level is complete.
        /// </summary>
        public virtual void CollectEnergy(int energy, Transform position) {
            if (!IsComplete) {
                StartCoroutine(CollectEnergyFromBombs(position, energy));
            }
        }

        /// <summary>
        /// Chain-tracking state shared by CheckForExplosionChain and ExplosionChainRoutine: the
        /// move count that owns the chain, the running sum of bomb positions, and the number of
        /// bombs.
        /// </summary>
        protected bool _hasExplosionChain;
        protected int _lastChainMovesCount;
        protected Vector3 _lastExplosionPos;
        protected int _chainLength;

        /// <summary>
        /// Runs only once per session: it sets the flag, tells the game controller the level has
        /// started and saves, fires the first-move handlers and then drops them, and reports the
        /// first move to match-3 analytics.
        /// </summary>
        public void ProcessFirstMove() {
            if (IsFirstMoveMaked) {
                return;
            }

            IsFirstMoveMaked = true;
            if (MonoSingleton<GameController>.Instance) {
                MonoSingleton<GameController>.Instance.Match3LevelStarted(true);
                MonoSingleton<StorageController>.Instance.SaveAll(true);
            }

            if (OnFirstMoveMaked != null)
                OnFirstMoveMaked();
            OnFirstMoveMaked = null;
            MonoSingleton<Match3AnalyiticsController>.Instance.FirstMoveMaked();
        }

        /// <summary>
        /// Places a powerup after a delay; ConvertMovesRoutine waits for it, so bombs appear one
        /// after another.
        /// </summary>
        protected virtual IEnumerator AddPowerupWithDelay(int x, int y, int radius, float delay) {
            yield return new WaitForSeconds(delay);
            FieldAssistant.main.AddPowerup(x, y, radius);
        }

        #region FILL_BOTTLE

        /// <summary>
        /// Subscribed to the bottle's fill event in Initialize and also called directly on a reInit
        /// with a full bottle.
        /// </summary>
        private void OnEnergyBottleFill(EnergyBottle bottle) {
            StartCoroutine(SpentEnergyRoutine());
        }

        /// <summary>
        /// Nothing happens when the current CollectLevelLogic moves on to a next level. Otherwise
        /// the processing counter is raised, the routine waits for the field to be idle with no
        /// collapsing, and animate and matching are raised too; every exit path lowers all three
        /// and empties the bottle.
        /// </summary>
        protected virtual IEnumerator SpentEnergyRoutine() {
            CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
            if (logic.CheckNextLevel()) {
                yield break;
            }

            SessionAssistant.main.processing++;
            yield return new WaitForSeconds(0.1f);
            yield return Utils.WaitFor(() => SessionAssistant.main.CanIWaitAndShow() && 0 >= SessionAssistant.main.collapsing, 0.21f);
            SessionAssistant.main.animate++;
            SessionAssistant.main.matching++;

            HUDController.GetEnergyBar().PlayFilledAnim();
            AudioAssistant.Shot("CreateRainbow");
            // Both readings come from the same frame, so diff is 0 and this always waits the full
            // 0.2 s.
            float startWaitTime = Time.time;
            float diff = Time.time - startWaitTime;
            if (diff < 0.2f) {
                yield return new WaitForSeconds(0.2f - diff);
            }

            HUDController.GetEnergyBar().StopFilledAnim();
            HUDController.GetEnergyBar().HideRainbow();
            Vector3 from = HUDController.GetEnergyBar().GetChipBornPos();
            from.z = 0f;
            // With no eligible slot, the bar animation is refreshed and the bottle is emptied
            // without a rainbow being placed.
            Slot target = GetRandomSlotToReplaceChipByRainbow();
            if (target == null) {
                StartCoroutine(HUDController.GetEnergyBar().PlayRefreshAnim());
                HUDController.GetEnergyBar().ShowRainbow();
                SessionAssistant.main.animate--;
                SessionAssistant.main.matching--;
                SessionAssistant.main.processing--;
                _energyBottle.ResetBottle();
                yield break;
            }

            // The rainbow is created for the target cell but starts at the energy bar and flies in
            // on the particles layer, so it is drawn above the field during the flight.
            Chip rainbow = FieldAssistant.main.GetNewRainbow(target.x, target.y, from, true);
            float animDuration = AnimationAssistant.main.NewRainbowFlyTo(rainbow.transform, target.transform.position, 0.9f, 0.9f, 1.5f, 0.8f, 12f);
            rainbow.artRootComponent.SetLayer("Particles");
            yield return new WaitForSeconds(0.3f);
            // The bar refresh starts 0.3 s into the flight, and the rest of the flight time is
            // waited before the rainbow takes its slot.
            StartCoroutine(HUDController.GetEnergyBar().PlayRefreshAnim());
            HUDController.GetEnergyBar().ShowRainbow();
            yield return new WaitForSeconds(animDuration - 0.3f);
            // Any chip still in the target slot is destroyed before the rainbow is set there.
            if (target.GetChip()) {
                target.GetChip().DestroyChip(false);
            }

            target.SetChip(rainbow);
            yield return new WaitForSeconds(0.3f);
            rainbow.artRootComponent.SetLayer("Default");

            SessionAssistant.main.animate--;
            SessionAssistant.main.matching--;
            SessionAssistant.main.processing--;
            _energyBottle.ResetBottle();
        }

        /// <summary>
        /// Eligible slots are empty or hold a chip that is neither a bonus nor a lizard, and any
        /// slot SessionAssistant reports as locked is excluded.
        /// </summary>
        protected virtual Slot GetRandomSlotToReplaceChipByRainbow() {
            return FieldAssistant.main.GetRandomSlotToReplaceChip(false, (s) => s.GetChip() == null || s.GetChip() && (s.GetChip().bonus != Chip.BonusType.Bonus && s.GetChip().chipType != Chip.ChipType.Lizard), true, true,
                slot => !SessionAssistant.IsSlotLocked(slot));
        }

        private void DetachDestroyParticleSystem(ParticleSystem system) {
            if (system == null) {
                return;
            }

            system.transform.parent = null;
            var emission = system.emission;
            emission.enabled = false;
            Destroy(system.gameObject, 2f);
        }

        /// <summary>
        /// Disabling the emission module stops new particles while those already alive finish; the
        /// module struct writes through to the system.
        /// </summary>
        private void StopEmission(ParticleSystem system) {
            var emission = system.emission;
            emission.enabled = false;
        }

        private EnergyBottle _energyBottle;

        /// <summary>
        /// After the delay the value is added only if the level loader does not report the level as
        /// completed; the flying object is destroyed in both cases.
        /// </summary>
        protected virtual IEnumerator AddCollectSlotValue(GameObject go, int slotId, int count, float delay) {
            WaitForSeconds wait = new WaitForSeconds(delay);
            yield return wait;
            if (!LevelLoadController.Completed) {
                AddCollectSlotValue(slotId, count);
            }

            Destroy(go);
        }

        private void AddCollectSlotValue(int slotId, int count) {
            // Initialize adds no Coins reward for a balance with no listed rewards and zero coins,
            // so one is added here when missing.
            Match3Level.LevelReward coins = rewards.Find(x => x.type == SoftCurrencyType.Coins);
            if (coins == null) {
                coins = new Match3Level.LevelReward() {type = SoftCurrencyType.Coins, count = 0};
                rewards.Add(coins);
            }
            // The slot id only labels the notification: whatever the slot, the amount is added to
            // the Coins reward and the new total is sent to ICoreTaskLogic handlers.
            coins.count += count;
            EventManager.Notify<ICoreTaskLogic>(x => x.AddCollectItem(slotId, coins.count));
        }

        #endregion

        /// <summary>
        /// Converts leftovers in a fixed order: rainbows, then existing bombs, then remaining
        /// moves, which spawn and detonate more bombs. Afterwards it keeps detonating while
        /// convertible bombs remain, since explosions and cascades can leave new ones; a skip press
        /// ends every loop.
        /// </summary>
        private IEnumerator ConvertToRewardRoutine() {
            yield return Utils.WaitFor(() => SessionAssistant.main.CanIFinish(), 0.15f);
            yield return ConvertRainbowsRoutine();
            yield return ConvertBombsRoutine();
            yield return ConvertMovesRoutine();
            if (!_skipReward) {
                yield return Utils.WaitFor(() => SessionAssistant.main.CanIWait(), 0.15f);
            }

            while (!_skipReward && HaveBombs()) {
                yield return ConvertBombsRoutine();
                yield return Utils.WaitFor(() => SessionAssistant.main.CanIWait(), 0.15f);
            }
        }

        private IEnumerator ConvertRainbowsRoutine() {
            // Collects one random rainbow at a time with the colour that is most common on the
            // field, waiting for the field to settle between them.
            List<RainbowChip> rainbowList = GetConvertableRainbows();
            while (0 < rainbowList.Count && !_skipReward) {
                int randIndex = Random.Range(0, rainbowList.Count - 1);
                RainbowChip rainbow = rainbowList[randIndex];
                if (rainbow.parentSlot != null) {
                    int targetColorId = FieldAssistant.main.GetMaxCountId();
                    rainbow.Collect(targetColorId);
                }

                rainbowList.RemoveAt(randIndex);
                yield return Utils.WaitFor(() => SessionAssistant.main.CanIWait(), 0.15f);
            }

            // After a skip, each rainbow not yet collected is credited as 3 coins to slot 12 at
            // once, so 4 rainbows give 12, and each slot is reported to IRainbowHandler listeners.
            if (_skipReward && 0 < rainbowList.Count) {
                AddCollectSlotValue(12, 3 * rainbowList.Count);
                for (int i = 0; i < rainbowList.Count; i++) {
                    SlotForChip rainbowListSlot = rainbowList[i].parentSlot;
                    EventManager.Notify<IRainbowHandler>(x => x.OnRainbow(rainbowListSlot.slot));
                }
            }
        }

        private IEnumerator ConvertBombsRoutine() {
            // Keeps the matching counter raised for the whole routine and destroys one random
            // convertible bomb every 0.1 s.
            SessionAssistant.main.matching++;
            List<Chip> bombList = GetConvertableBombs();
            WaitForSeconds wait = new WaitForSeconds(0.1f);
            while (0 < bombList.Count && !_skipReward) {
                int randIndex = Random.Range(0, bombList.Count - 1);
                bombList[randIndex].DestroyChip(false);
                bombList.RemoveAt(randIndex);
                yield return wait;
            }

            // After a skip, each remaining bomb is credited as its radius plus one coins, so a
            // radius 2 bomb gives 3, and reported to IBombDestroyHandler listeners.
            if (_skipReward && 0 < bombList.Count) {
                for (int i = 0; i < bombList.Count; i++) {
                    int bombRadius = ((Bomb) bombList[i]).Radius;
                    AddCollectSlotValue(12, bombRadius + 1);
                    EventManager.Notify<IBombDestroyHandler>(n => n.OnBomb(bombRadius));
                }
            }

            SessionAssistant.main.matching--;
        }

        /// <summary>
        /// Spends moves in batches of at most 15: 40 moves become batches of 15, 15 and 10. Each
        /// spent move lowers MovesCount by one through the setter and turns a random slot into a
        /// bomb, with a 10% chance of radius 1 and otherwise radius 0; a move with no free slot is
        /// spent without a bomb.
        /// </summary>
        private IEnumerator ConvertMovesRoutine() {
            int count = 0;
            WaitForSeconds bombSpawnDelay = new WaitForSeconds(0.5f);
            while (0 < MovesCount && !_skipReward) {
                yield return Utils.WaitFor(() => SessionAssistant.main.CanIWait(), 0.15f);
                SessionAssistant.main.matching++;
                count = Mathf.Min(MovesCount, 15);
                while (0 < count && !_skipReward) {
                    count--;
                    MovesCount -= 1;
                    Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(true, null, false, false, null);
                    if (slot) {
                        AudioAssistant.Shot("CreateBomb");
                        GameObject spawnEffect = ContentAssistant.main.GetItem("Bomb_Appear");
                        spawnEffect.transform.position = slot.transform.position;
                        int powerupRadius = Random.value < 0.1f ? 1 : 0;
                        yield return AddPowerupWithDelay(slot.x, slot.y, powerupRadius, 0.1f);
                    }
                }

                // After each batch the bombs just placed are detonated before the next batch
                // starts.
                SessionAssistant.main.matching--;
                yield return bombSpawnDelay;
                yield return ConvertBombsRoutine();
            }

            // After a skip, each move left counts as one coin.
            if (_skipReward && 0 < MovesCount) {
                AddCollectSlotValue(12, MovesCount);
            }
        }

        /// <summary>
        /// Lists cached bombs that sit in a slot with no block, no honey or block ability on the
        /// slot, and no abilities of their own; bombs outside a slot are left out.
        /// </summary>
        private List<Chip> GetConvertableBombs() {
            List<Chip> bombList = new List<Chip>();
            if (FieldAssistant.main.HasCachedItems(typeof(Bomb))) {
                foreach (MonoBehaviour bombItem in FieldAssistant.main.GetCachedItems(typeof(Bomb))) {
                    Bomb bomb = bombItem as Bomb;
                    if (bomb.parentSlot != null) {
                        Slot slotToCheck = bomb.parentSlot.slot;
                        if (slotToCheck.GetBlock() == null && slotToCheck.GetAbility<HoneyAbility>() == null &&
                            slotToCheck.GetAbility<BlockAbility>() == null && bomb.EmptyAbilityList) {
                            bombList.Add(bomb);
                        }
                    }
                }
            }

            return bombList;
        }

        /// <summary>
        /// Same filter as for bombs except that a block ability on the slot does not exclude a
        /// rainbow.
        /// </summary>
        private List<RainbowChip> GetConvertableRainbows() {
            var chipType = typeof(RainbowChip);
            List<RainbowChip> rainbows = new List<RainbowChip>();
            if (FieldAssistant.main.HasCachedItems(chipType)) {
                Slot slotToCheck;
                RainbowChip rainbow;
                foreach (MonoBehaviour item in FieldAssistant.main.GetCachedItems(chipType)) {
                    rainbow = (RainbowChip) item;
                    if (rainbow.parentSlot != null) {
                        slotToCheck = rainbow.parentSlot.slot;
                        if (slotToCheck.GetBlock() == null && slotToCheck.GetAbility<HoneyAbility>() == null && rainbow.EmptyAbilityList) {
                            rainbows.Add(rainbow);
                        }
                    }
                }
            }

            return rainbows;
        }

        /// <summary>
        /// Rebuilds the bomb list on every call, so each check sees the field as it is now.
        /// </summary>
        private bool HaveBombs() {
            return 0 < GetConvertableBombs().Count;
        }

        /// <summary>
        /// Cleared in Initialize and set by OnSkipReward while FinishLevelRoutine is registered as
        /// a skip handler.
        /// </summary>
        private bool _skipReward = false;

        void ISkipRewardEventHandler.OnSkipReward() {
            _skipReward = true;
        }
    }
}
