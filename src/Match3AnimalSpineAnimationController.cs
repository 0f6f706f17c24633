/*
 * Turns match-3 engine events into Animator triggers for an animal character. It registers with
 * EventManager in OnEnable and unregisters in OnDisable. Trigger names come from serialized
 * strings, and an empty name skips that trigger. The skin is chosen by level complexity.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Engine.Explosions;

public class Match3AnimalSpineAnimationController : MonoBehaviour, Match3Engine.Core.EventSystem.IMovesHandler,
  Match3Engine.Core.EventSystem.IBombDestroyHandler, Match3Engine.Core.EventSystem.IRocketDestroyHandler,
  Match3Engine.Core.EventSystem.IBoosterHandler, Match3Engine.Core.EventSystem.IRainbowHandler,
  IHudEventHandler {
  // serialize references
  [SerializeField] private Animator _animator;

  // active animation states
  [SerializeField] private string _appearingAnimation;

  [SerializeField] private float _appearingDelay;
  [SerializeField] private string _destroyBombAnimation;
  [SerializeField] private string _useBoosterAnimation;
  [SerializeField] private string _destroyRocketAnimation;
  [SerializeField] private string _orangeActivationAnimation;
  [SerializeField] private string _movesChangedAnimation;
  /// <summary>
  /// Moves value that fires the moves trigger; matching is exact, so with steps 5 it fires only
  /// when the new value is 5.
  /// </summary>
  [SerializeField] private int steps;

  // animation events
  [SerializeField] private string _bombRadiusAnimation;

  [SerializeField] private SkeletonAnimatorGraphic _skeletonGraphic;
  [SerializeField] private string[] _skinsArray;
  
  private void OnEnable() {
    EventManager.AddHandler( this );
    LevelLoadController.LoadLevelBalance();
    if ( _skeletonGraphic != null ) {
      // Complexity is used as an index: complexity 0 picks the first skin, so the array needs an
      // entry for every complexity value.
      _skeletonGraphic.SetSkin( _skinsArray[LevelLoadController.currLevelBalance.complexity] );
    }
  }
  
  private void OnDisable() {
    EventManager.RemoveHandler( this );
  }

  /// <summary>
  /// Empty bodies satisfy the handler interfaces for events that need no animation.
  /// </summary>
  public void BuyMovesDeal( int price, int count, int product_action_Id ) { }

  public void StartLevel( int startMoves ) { }

  public void OnBomb( int radius ) { }

  public void BuyBooster( BoosterType type, int count ) {
  }

  public void OnRainbow( bool isMix, Slot slot ) {
  }

  public void OnRainbow( Slot slot ) {
  }

  public void MovesChanged( int prevScores, int newScores ) {
    if ( newScores == steps ) {
      _animator.SetTrigger( _movesChangedAnimation );
    }
  }
  
  public void OnBomb( int radius, IExplosion explosion, Slot slot ) {
    // send radius to the animator
    _animator.SetFloat( "bomb_radius", radius );
    // trigger animation
    if ( !string.IsNullOrEmpty( _destroyBombAnimation ) ) {
      _animator.SetTrigger( _destroyBombAnimation );
    }
  }

  public void OnRocket( Slot slot ) {
    // trigger animation
    if ( !string.IsNullOrEmpty( _destroyRocketAnimation ) ) {
      _animator.SetTrigger( _destroyRocketAnimation );
    }
  }

  public void UseBooster( BoosterType type, int count, Slot slot ) {
    // trigger animation
    if ( !string.IsNullOrEmpty( _useBoosterAnimation ) ) {
      _animator.SetTrigger( _useBoosterAnimation );
    }
  }

  public void OnRainbowActivation( Slot slot, List<Slot> activatedSlots ) {
    // trigger animation
    if ( !string.IsNullOrEmpty( _orangeActivationAnimation ) ) {
      _animator.SetTrigger( _orangeActivationAnimation );
    }
  }

  /// <summary>
  /// With a positive delay the appearance trigger is scheduled; otherwise it fires at once.
  /// </summary>
  public void ShowHUD() {
    if ( _appearingDelay > 0 ) {
      InvokeHelper.Invoke( OnAppearance, _appearingDelay, false );
    } else {
      OnAppearance();
    }
  }

  public void OnAppearance() {
    // trigger appearance
    if ( !string.IsNullOrEmpty( _appearingAnimation ) ) {
      _animator.SetTrigger( _appearingAnimation );
    }
  }
}
