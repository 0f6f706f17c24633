/*
 * A chip that shows a Spine skeleton through stages 0 to 2 in one of several colour skins.
 * Initialize registers the chip for events and sets its start stage; a stage above 0 makes the
 * skeleton emerge at once or after two seconds. Matches, explosions and near matches of its colour
 * call Attack, which drops the chip to stage 0 and collects it through SessionAssistant.logic
 * while holding the session's animate counter. Clicks play a reaction unless the hammer booster is
 * selected, and the event callbacks only set IsDestroing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core;
using Match3Engine.Core.EventSystem;
using Core.InputModule.Handlers;
using UnityEngine;
using Spine.Unity;
using static Match3Engine.Core.Ability.Interact;

namespace Match3Engine
{
public class WaterNomadChip : Chip, ICollectHandler, IDragonEventHandler, ICollapseEventHandler
{
    public const int MinStage = 0;
    public const int MaxStage = 2;

    [SerializeField] private SpriteRenderer _bodyRenderer;
    [SerializeField] private string[] collectEffectKeys = null;
    [SerializeField] private SkeletonMecanim skeletonMecanim;
    
    [SerializeField] private List<string> skeletonSkinNames;
    [SerializeField] private List<ParticleSystem> particleList;


    //Anim
    private Animator skeletonAnimator;
    private const string ANIMATION_EMERGE = "emerge";
    private const string ANIMATION_BIG = "big";
    private const string ANIMATION_BIG_IDLE = "big_idle"; 
    private const string ANIMATION_BIG_ACTION = "big_action"; 
    private const string ANIMATION_SMALL = "small";
    private const string ANIMATION_SMALL_IDLE = "small_idle";
    private const string ANIMATION_SMALL_ACTION = "small_action";
    private const string ANIMATION_DIVE = "dive";

    /// <summary>
    /// Current stage, 0 to 2; at 0 the skeleton is hidden or diving.
    /// </summary>
    private int _stage;
    /// <summary>
    /// Set inside Attack; each caller clears it right after Attack returns.
    /// </summary>
    private bool _attackBlocked;
    private int _myColor;
    public bool IsCollecting { get; private set; }
    /// <summary>
    /// Separate from the base Chip's destroing flag: set by the dragon and collapse callbacks and
    /// cleared in Collect.
    /// </summary>
    public bool IsDestroing { get; private set; }

    /// <summary>
    /// The stage the chip started with; a start at 0 makes later drops to 0 do nothing visible.
    /// </summary>
    private int _startStage;
    /// <summary>
    /// Cleared when the chip is set up again, so a pending dive no longer hides the re-emerged
    /// skeleton.
    /// </summary>
    private bool _isDive;
    private Coroutine _setStartSettingsRoutine;
    private Coroutine _diveRoutine;

    //Particle names
    private const string EFFECT_BIG_ACTION = "BigActionWhaleKiller";
    private const string EFFECT_BIG_IDLE = "BigIdleWhaleKiller";
    private const string EFFECT_DIVE = "DiveWhaleKiller";
    private const string EFFECT_EMERGE = "EmergeWhaleKiller";
    private const string EFFECT_HAPPY = "HappyWhaleKiller";
    private const string EFFECT_SMALL_ACTION = "SmallActionWhaleKiller";
    private const string EFFECT_SMALL_IDLE = "SmallIdleWhaleKiller";



    public int GetColor()
    {
        return _myColor;
    }

    public int GetStage()
    {
        return _stage;
    }

    public void Initialize(int startStage, int color)
    {
        // Registers for the collect, dragon and collapse callbacks, then shows the start stage
        // without the two-second wait.
        EventManager.AddHandler(this);
        FieldAssistant.main.CacheItem(this);

        SetStartSettings(startStage, color, true);
    }



    private void SetStartSettings(int startStage, int color,  bool withoutWait = false)
    {
        _attackBlocked = false;
        _isDive = false;
        skeletonAnimator = skeletonMecanim.GetComponent<Animator>();
        // The colour is clamped to the skin list and the stage to 0..2; for example, colour 5 with
        // three skins becomes 2.
        color = Mathf.Clamp(color, 0, skeletonSkinNames.Count - 1);
        startStage = Mathf.Clamp(startStage, MinStage, MaxStage);

        _startStage = startStage;

        if(startStage > 0)
        {
            _stage = startStage;
            // Cancels a pending emerge or dive, so an older routine cannot override the new stage.
            if (_setStartSettingsRoutine != null)
                StopCoroutine(_setStartSettingsRoutine);

            if (_diveRoutine != null)
                StopCoroutine(_diveRoutine);

            // withoutWait picks a 0 s wait instead of 2 s before the skeleton emerges.
            if (!withoutWait)
                _setStartSettingsRoutine = StartCoroutine(SetStartSettingsRoutine(color, startStage, 2f));
            else
                _setStartSettingsRoutine = StartCoroutine(SetStartSettingsRoutine(color, startStage, 0f));
        }
        else
        {
            // Start stage 0 hides the skeleton and schedules no emerge.
            _stage = 0;
            skeletonMecanim.gameObject.SetActive(false);
        }

    }

    public void Attack(bool ignoreCondition = false)
	{
        // Raised before the check so that both branches balance it: the refused branch lowers it
        // at once, and the attacking one lowers it when CollectRoutine ends.
        SessionAssistant.main.animate += 1;

        // ignoreCondition attacks even at stage 0 or while blocked.
        if ((!_attackBlocked && _stage > 0) || ignoreCondition)
		{
			_attackBlocked = true;
            _stage = 0;

            // Stage 0 plays the dive, or hides at once, only if the chip started above 0.
            SetStage(_stage);
			StartCoroutine(CollectRoutine());
		}
        else
        {
			SessionAssistant.main.animate -= 1;
        }
	}
    protected IEnumerator SetStartSettingsRoutine(int color, int startStage, float time)
    {
        yield return new WaitForSeconds(time);
        // Sorting order is field height minus row; height 9 and y 2 give 7. parentSlot must be set
        // when the wait ends.
        skeletonMecanim.gameObject.GetComponent<MeshRenderer>().sortingOrder = FieldAssistant.height - parentSlot.slot.y;
        
        // The skin name is set before Initialize(true) rebuilds the skeleton, so the new skin
        // applies.
        SetColor(color);
        skeletonMecanim.Initialize(true);
        skeletonMecanim.gameObject.SetActive(true);

        skeletonAnimator.SetTrigger(ANIMATION_EMERGE);
        PushParticle(EFFECT_EMERGE);
        // withOutTrigger sets only the stage bools, because the emerge trigger is already playing.
        SetStage(startStage, true);

    }

    protected override bool DoExplode(ExplosionInfo info)
    {
        // Acts on isOnce explosions once per MovesCount value. With MovesCount 5 and the guard at
        // 100000, the first hit sets the guard to 5 and attacks; a second hit sees 5 < 5 false and
        // is absorbed. At 6 the guard first jumps to 7, then drops to 6 and attacks again.
        if (lastMovesCount < SessionAssistant.MovesCount)
        {
            lastMovesCount = SessionAssistant.MovesCount + 1;
        }

        if (info.isOnce)
        {
            if (SessionAssistant.MovesCount < lastMovesCount)
            {
                lastMovesCount = SessionAssistant.MovesCount;
                Attack(false);
                _attackBlocked = false;
            }
            // Returns true even without attacking, so the isOnce explosion is consumed either way.
            return true;
        }

        // Other explosions call Attack every time; Attack itself refuses at stage 0.
        Attack(false);
        _attackBlocked = false;

        return true;
    }

    protected override bool DoMatch(MatchInfo info)
	{
        // Only a chip above stage 0 handles the match; at stage 0 this returns false. This
        // override never destroys the chip.
        if (GetStage() > 0)
        {
            Attack(true);
            _attackBlocked = false;
            return true;
        }
		return false;
	}


	protected override bool DoMatchNear(int nearId)
	{
        if (GetStage() > 0)
        {
            // Attacks only when the neighbouring match has this chip's colour, yet always returns
            // true, so the near match is claimed at every stage.
            if (nearId == GetColor())
            {
                Attack(true);
                _attackBlocked = false;
            }
        }

        return true;
	}

	protected override bool DoClick(IHandlerVisitor visitor)
	{
		visitor.OnClick(this);

		// The visitor sees the click first; the reaction animation is skipped while the hammer
		// booster is selected.
		if (!MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
		{
			OnWaterClick();
		}
		
        return true;
	}


    public void MinusStage()
    {
        // Steps down one stage and stops at 0; reaching 0 starts the dive as an attack does, but
        // without collecting.
        _stage -= 1;

        if(_stage < MinStage)
        {
            _stage = MinStage;
        }
        
        SetStage(_stage);
    }

    public void SetStartStage(int color, bool withoutWait = false)
    {
        // Restarts at the top stage with the given colour, emerging after two seconds unless
        // withoutWait is set.
        SetStartSettings(MaxStage, color, withoutWait);
    }


    void OnWaterClick()
    {
        // Stage 0 has no click reaction.
        if(_stage == 2)
        {
            skeletonAnimator.SetTrigger(ANIMATION_BIG_ACTION);
            PushParticle(EFFECT_BIG_ACTION);
            AudioAssistant.Shot("whale_click_voice", 0.75f);
        }
        else if(_stage == 1)
        {
            // small_action
            skeletonAnimator.SetTrigger(ANIMATION_SMALL_ACTION);
            PushParticle(EFFECT_SMALL_ACTION);
            AudioAssistant.Shot("whale_click_voice", 0.75f);
        }
    }


    void SetStage(int stage, bool withOutTrigger = false)
    {
        _stage = stage;

        // Any stage change cancels a pending dive hide.
        if (_diveRoutine != null)
            StopCoroutine(_diveRoutine);

        if (stage == 2)
        {
            // Only the big bool is raised; unless withOutTrigger is set, the trigger also plays
            // the idle animation and particles.
            skeletonAnimator.SetBool(ANIMATION_BIG, true);
            if (!withOutTrigger)
            {
                skeletonAnimator.SetTrigger(ANIMATION_BIG_IDLE);
                PushParticle(EFFECT_BIG_IDLE);
            }
        }
        else if (stage == 1)
        {
            // Stage 1 sets the "small" and "big" bools to false, while stage 2 sets "big" to true.
            skeletonAnimator.SetBool(ANIMATION_SMALL, false);
            skeletonAnimator.SetBool(ANIMATION_BIG, false);
            if (!withOutTrigger)
            {
                skeletonAnimator.SetTrigger(ANIMATION_SMALL_IDLE);
                PushParticle(EFFECT_SMALL_IDLE);
            }
                
        }
        else if (_startStage != 0)
        {
            // Stage 0 acts only for a chip that started above 0. With a trigger it dives and hides
            // after DiveRoutine; without one it hides at once.
            if (!withOutTrigger)
            {
                skeletonAnimator.SetTrigger(ANIMATION_DIVE);
                PushParticle(EFFECT_DIVE);
                _isDive = true;
                _diveRoutine = StartCoroutine(DiveRoutine(2.5f));
                AudioAssistant.Shot("whale_move_water", 0.1f);
                AudioAssistant.Shot("whale_jump_water", 1.165f);
            }
            else
            {
                skeletonMecanim.gameObject.SetActive(false);
            }
        }
    }

    IEnumerator DiveRoutine(float time)
    {
        // Hides the skeleton about 0.1 + 1.165 + time seconds after the dive starts (3.765 s for
        // 2.5), unless the chip is set up again in the meantime.
        yield return new WaitForSeconds(0.1f);
        AudioAssistant.Shot("whale_move_water");
        yield return new WaitForSeconds(1.165f);
        AudioAssistant.Shot("whale_jump_water");
        yield return new WaitForSeconds(time);
        if (_isDive)
        {
            skeletonMecanim.gameObject.SetActive(false);
        }

    }


    void SetColor(int color)
    {
        _myColor = color;
        // Takes effect on the next skeleton Initialize. color must be a valid index into
        // skeletonSkinNames.
        skeletonMecanim.initialSkinName = skeletonSkinNames[color];
    }

    private IEnumerator CollectRoutine()
    {
        AudioAssistant.Shot("whale_move_water", 1.1f);
        AudioAssistant.Shot("whale_jump_water", 2f);

        IsCollecting = true;

        // prefabName uses the colour as an index, so collectEffectKeys needs an entry for every
        // colour used.
        bool collecting = SessionAssistant.logic.Collect(new CollectItemData() {
            id = this.id,
            item = this.transform,
            bornPos = this.transform.position,
            prefabName = collectEffectKeys[_myColor],
            upScale = 1f,
        });

        // When Collect declines, the destroy animation plays, and the coroutine waits for it
        // before lowering animate.
        if (!collecting && animations.PlayDestroyAnimation(animController))
        {
            yield return new WaitWhile(() => animController.isPlaying);
        }

        SessionAssistant.main.animate -= 1;
    }

    public void Collect(int id, int collected, int need, bool complete)
    {
        // Only the collected id tested here clears the flags set by the callbacks.
        if (id == 1025)
        {
            IsCollecting = false;
            IsDestroing = false;
        }
    }

    void PushParticle(string name)
    {
        // An empty list leaves the current particles as they are.
        if (particleList.Count == 0)
            return;

        // Every particle stops first, so only the ones named name play. Matching is by GameObject
        // name, and several can share one.
        DisactiveAllParticles();

        foreach (var particle in particleList)
        {
            if (particle.name == name)
            {
                particle.gameObject.SetActive(true);
                particle.Play();
            }
        }
    }

    void DisactiveAllParticles()
    {
        foreach (var particle in particleList)
        {
            particle.Stop();
            particle.gameObject.SetActive(false);
        }
    }


    #region Callbacks
    public void OnDragonTarget(Slot targetSlot)
    {
        if (_stage > 0)
        {
            // Marks the chip only when the dragon targets its own slot and the stage is above 0.
            if (targetSlot == parentSlot.slot && !IsDestroing)
            {
                IsDestroing = true;
            }
        }
    }

    public void OnCollapseNear(Slot targetSlot)
    {
        if (!IsDestroing)
        {
            // Marks the chip when an adjacent collapse's chip id equals this chip's colour and the
            // stage is above 0.
            if (FieldAssistant.main.IsSlotNear(parentSlot.slot, targetSlot))
            {
                if (targetSlot.GetChip().id == _myColor)
                {
                    if (_stage > 0)
                    {
                        IsDestroing = true;
                    }
                }
            }
        }
    }
    #endregion
}
}
