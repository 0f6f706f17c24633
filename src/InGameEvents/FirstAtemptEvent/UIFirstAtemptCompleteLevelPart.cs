/*
 * Runs the reward sequence shown after a won first-attempt level. Opening the window offsets it,
 * hides boxes already collected, starts the countdown and animates the current box's remaining
 * count down by the bonus just received. After animationDelay the bonus marker flies to the box;
 * if the box's threshold is met, the chest moves to the centre, opens and sends its products.
 * Window state changes block input and Escape while this plays, and OnSendComplete commits the
 * reward on the event item.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using CustomTween;
using DG.Tweening;

namespace InGameEvents.FirstAtemptEvent
{
    public class UIFirstAtemptCompleteLevelPart : UIFirstAtemptPart
    {
		public RectTransform rayCastBlock;
		public RectTransform centerPlacement;

		/// <summary>
		/// Added to the parent window's position on open and subtracted again when the window
		/// closes; wasWindowBaseMoved keeps the two steps in step.
		/// </summary>
		public Vector2 parentWindowOffset;

		[SerializeField]
		protected RectTransform _productsRoot;
		[SerializeField]
		protected ChestMask _back;

		[SerializeField]
		protected TMP_Text _timerTextElement;
		[SerializeField]
		protected UIUpdater _timerUpdater;

		protected UIAnimatedSendingChest _currentChest;

		protected List<Products.ProductsPackWithLevel> rewards = new List<Products.ProductsPackWithLevel>();

		[SerializeField] 
		private float _textAnimDelay;
		[SerializeField] 
		private float _textAnimCoefficient;

		[SerializeField]
		private Transform _startPosisionOfBonus;

		private bool wasWindowBaseMoved;

		private const string MOVE_CHEST = "MoveChest";
        private const string BONUS_FLIGHT = "BonusFlight";
		private int _animCounterValue;
		private float _animDuration;

		public bool useTweenAnimation;

		public override void Init(InGameEvents.CompositeEventItem item)
        {
            base.Init(item);
			// The handler stays subscribed until this object is destroyed.
			ParentWindow.OnCurrentWindowState += OnCurrentWindowStateChanged;
        }

		private void OnDestroy()
		{
			ParentWindow.OnCurrentWindowState -= OnCurrentWindowStateChanged;
		}

        public bool useEffects = true;
		public float animationDelay = 2f;
        public float sendChestDelay = 1f;
		public override void OpenWindow()
		{
			// If the event is inactive, the window is not opened and none of the animation runs.
			if (!_firstAtemptEventItem.IsActive)
			{
				return;
			}

			_back.gameObject.SetActive(false);

			ParentWindow.windowBase.anchoredPosition += parentWindowOffset;
			wasWindowBaseMoved = true;

			base.OpenWindow();
			rewards = _firstAtemptEventItem.Reward.ChildPacks;

            for(int i = 0; i < _chests.Count; i ++)
            {
                UIAnimatedSendingChest chest = _chests[i];
                chest.nextAtemptBonus.SetActive(false);
                chest.firstAtemptBonus.SetActive(false);
                // Boxes before CurrentBox were already claimed and are hidden; for example,
                // CurrentBox 2 hides chests 0 and 1.
                if (_firstAtemptEventItem.CurrentBox > i)
                {
                    chest.gameObject.SetActive(false);
                }
            }
			int index = 0;
			// When a box is about to be sent, every chest is made non-interactive until
			// OnSendComplete re-enables the others.
			if (_firstAtemptEventItem.IsOnKeyLevel(out index))
			{
				for (int i = 0; i < _chests.Count; i++)
				{
					_chests[i].Interactable = false;
				}
			}

		    StartTimer();
			AnimateChestCounter();
            InvokeHelper.Invoke(BonusFlight, animationDelay);
		}

		private void AnimateChestCounter()
		{
			var curChest = _chests[_firstAtemptEventItem.CurrentBox];
			// startValue is what the box still needs after the bonus, and the counter starts at
			// that value plus the bonus. With Level 10, count 7 and bonus 3, the counter shows 6
			// and counts down to 3 over 3 times _textAnimCoefficient.
			var startValue = rewards[Mathf.Clamp(_firstAtemptEventItem.CurrentBox, 0, rewards.Count)].Level - _firstAtemptEventItem.CurrentCount;
			_animCounterValue = startValue + _firstAtemptEventItem.LastBonusReceived;
			curChest.progressInfo.text = _animCounterValue.ToString();
			_animDuration = _textAnimCoefficient * (_animCounterValue - startValue);
			DOTween.To(() => _animCounterValue,
			           x =>
			           {
				           _animCounterValue = x;
				           curChest.progressInfo.text = _animCounterValue.ToString();
			           },  startValue,  _animDuration).SetEase(Ease.OutExpo).SetDelay(_textAnimDelay).Play();


		}
		
		/// <summary>
		/// Stops the updater before starting it again with UpdateTimerText, because the window can
		/// be opened more than once.
		/// </summary>
		protected virtual void StartTimer()
        {
            _timerUpdater.StopUpdater();
            _timerUpdater.StartUpdater(UpdateTimerText);
        }

        protected void UpdateTimerText()
        {
            // Negative remaining time is shown as zero. The format is chosen by the largest
            // non-zero unit; for example, 90061 seconds is one day and one hour and uses the days
            // format with 1 and 1.
            int secondsLeft = _firstAtemptEventItem.GetSecondsLeft();
            secondsLeft = secondsLeft >= 0 ? secondsLeft : 0;
            if (secondsLeft >= 0)
            {
                TimeSpan span = new TimeSpan(0, 0, secondsLeft);
                int days = span.Days;
                int hours = span.Hours;
                if (days != 0)
                {
                    string format = Language.Get("TimerFormat.Days", "Common");
                    _timerTextElement.text = string.Format(format, days, hours);
                }
                else if (hours != 0)
                {
                    string format = Language.Get("TimerFormat.Hours", "Common");
                    _timerTextElement.text = string.Format(format, hours, span.Minutes);
                }
                else
                {
                    string format = Language.Get("TimerFormat.Minutes", "Common");
                    _timerTextElement.text = string.Format(format, span.Minutes, span.Seconds);
                }

                // When the timer reaches zero, it ends the event itself.
                if(secondsLeft == 0)
                {
                    _firstAtemptEventItem.EndEvent();
                }
            }
        }

        public void OnCurrentWindowStateChanged(UIBaseWindow.WindowState windowState)
        { 
            // Undoes the open offset on close, even when the event is no longer active.
            if (windowState == UIBaseWindow.WindowState.Closed)
            {
                if(wasWindowBaseMoved)
                {
                    ParentWindow.windowBase.anchoredPosition -= parentWindowOffset;
                    wasWindowBaseMoved = false;
                }
            }
            if(! _firstAtemptEventItem.IsActive)
            {
                return;
            }
            
            // Input and Escape are blocked during the open animation. Once the window is open they
            // stay blocked only if a box will be sent, and OnClose later lifts the raycast block.
            if(windowState == UIBaseWindow.WindowState.OpenAnimation)
            {
				rayCastBlock.gameObject.SetActive(true);
				ParentWindow.PreventWindowEscape(true);
			}
			if(windowState == UIBaseWindow.WindowState.Opened)
			{
				int index = 0;
				if (_firstAtemptEventItem.IsOnKeyLevel(out index))
				{
					rayCastBlock.gameObject.SetActive(true);
				}
				else
				{
					rayCastBlock.gameObject.SetActive(false);
					ParentWindow.PreventWindowEscape(false);
				}
			}

            if(windowState == UIBaseWindow.WindowState.Closed)
            {
                ParentWindow.PreventWindowEscape(false);
            }
        }
        /// <summary>
        /// Only a box whose threshold is met is sent. The chest is hooked to this window's
        /// handlers, then a coin effect and the chest fly to centerPlacement. When the chest
        /// arrives, the backdrop is shown, one card per product is enabled up to the chest's card
        /// count, and the chest opens, which triggers OnOpen to send the rewards.
        /// </summary>
        private void SendChest()
        {
			int index = 0;
			if (!_firstAtemptEventItem.IsOnKeyLevel(out index))
			{
				return;
			}

			Products.ProductsPackWithLevel rewards = _firstAtemptEventItem.Reward.ChildPacks[index];
            _currentChest = _chests[index];
            _currentChest.OverrideSorting = true;
            _currentChest.ProductsRoot = _productsRoot;
            _currentChest.OnOpen += OnOpen;
            _currentChest.OnClose += OnClose;
            _currentChest.OnSendComplete += OnSendComplete;
            _currentChest.OnProductsShown += OnProductsShown;
			_currentChest.progressInfo.gameObject.SetActive(false);
            _currentChest.Interactable = false;
            if(useEffects)
            {
                CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();
                GameObject currencyFlyEffectPrefab = currencySettings.FindEffect(SoftCurrencyType.Coins);
                if (currencyFlyEffectPrefab)
                {
                    GameObject newEffect = GameObject.Instantiate(currencyFlyEffectPrefab);
                    newEffect.transform.position = _currentChest.transform.position;
                    var effectTween = _currentChest.productFlyHelper.Play(newEffect.transform, _currentChest.transform.position, centerPlacement.position, MOVE_CHEST, null, null, null, -1f);
                    effectTween.OnComplete(() =>
                    {
                        GameObject.Destroy(newEffect);
                    });
                }
            }
            
            var moveTween = _currentChest.productFlyHelper.Play(_currentChest.transform, _currentChest.transform.position, centerPlacement.position, MOVE_CHEST, null, _currentChest.label, null, -1f);
            moveTween.OnComplete(() =>
            {
                _back.gameObject.SetActive(true);
                _back.OverrideSorting = true;
                _back.IsTextEnabled = false;
                _back.mainTarget = _currentChest.transform;
                _back.SetClickCallback(() =>
                {
                    // Clicking the backdrop asks the chest to finish sending at once.
                    _currentChest.isForceCompleteSend = true;
                });
                for (int i = 0; i < rewards.Products.Count; i++)
                {
                    if (i < _currentChest.cards.Count)
                    {
                        UIAnimatedCard card = _currentChest.cards[i];
                        card.gameObject.SetActive(true);
                    }
                }
                _currentChest.Open();
            });
        }
    
		protected void OnProductsShown(UIChest chest)
		{
			_back.IsTextEnabled = true;
		}

		/// <summary>
		/// Assumes the chest is a UIAnimatedSendingChest; sending starts as soon as it opens.
		/// </summary>
		protected void OnOpen(UIChest chest)
        {
            UIAnimatedSendingChest sendingChest = chest as UIAnimatedSendingChest;
            sendingChest.SendRewards();
        }

        protected void OnClose(UIChest chest)
        {
			chest.OverrideSorting = false;
			_back.OverrideSorting = false;
			_back.gameObject.SetActive(false);
			chest.gameObject.SetActive(false);
			rayCastBlock.gameObject.SetActive(false);
        }

        protected void OnSendComplete(UIChest chest)
        {
			// Commits the reward: products are granted and CurrentBox advances, so later
			// BonusFlight and AnimateChestCounter calls target the next box.
			_firstAtemptEventItem.UseReward();

			_back.ResetClickCallback();

			// Every chest except the one just sent becomes interactive again.
			for (int i = 0; i < _chests.Count; i++)
			{
				if (chest != _chests[i])
				{
					_chests[i].Interactable = true;
				}
			}
		}

        [ContextMenu("BonusFlight")]
        public void BonusFlight()
        {
            UIAnimatedSendingChest sendingChest = _chests[_firstAtemptEventItem.CurrentBox];
            // A bonus of 1 or less shows the nextAtemptBonus marker; anything larger shows the
            // firstAtemptBonus marker.
            GameObject goBonus = _firstAtemptEventItem.LastBonusReceived <= 1 ? sendingChest.nextAtemptBonus : sendingChest.firstAtemptBonus;
            goBonus.SetActive(true);
            // Without the tween, SendChest runs after sendChestDelay instead of after the flight.
            if(useTweenAnimation)
            {
                goBonus.transform.position = _startPosisionOfBonus.position; // if current window is hidden transform position is zero
                var moveTween = sendingChest.productFlyHelper.Play(goBonus.transform, _startPosisionOfBonus.position, sendingChest.endPositionOfBonus.position, BONUS_FLIGHT);
                moveTween.OnComplete(() =>
                {
                    goBonus.SetActive(false);
                    SendChest();
                });
            } else
            {
                InvokeHelper.Invoke(SendChest, sendChestDelay);
            }
        }
    }
}
