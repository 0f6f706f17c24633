/*
 * Plays an end-of-level piggy-bank window for a match-3 task part. Init subscribes to the part's
 * coin reward and balance values, and the window opens when the part reports a completed level.
 * The routine shows the earned coins. Unless the bank is full, it then scales in the multiplier,
 * swaps it for the multiplied reward, counts the displayed balance up to the new balance, and
 * flies staggered coin effects to a target. The window closes one second later, and OnDestroy
 * removes the subscriptions made in Init.
 */
using System.Collections;
using DG.Tweening;
using Match3Engine;
using Match3Engine.ObjectPool;
using PiggyBank.Match3;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace PiggyBank
{
    public class UIPiggyBanvelraNixPart : UIEventWindow
    {
        protected PiggyBanvelraNixTaskLogicPart m_Match3Part;

        [SerializeField]
        protected TMP_Text m_CoinsBalanceText;
        [SerializeField]
        protected TMP_Text m_CoinsEarnedText;
        [SerializeField]
        protected TMP_Text m_MultiplerText;
        [SerializeField]
        protected FlyPath m_FlyPath;
        [SerializeField]
        protected int m_MaxFlyCoinsCount = 10;
        [SerializeField]
        protected float m_CoinFlyDuration = 1f;
        [SerializeField]
        protected float m_CoinDelayDuration = 0.1f;

        [SerializeField]
        protected RectTransform m_MultiplerContainer;
        [SerializeField]
        protected RectTransform m_Root;

        /// <summary>
        /// Latest coin reward reported by the task part. It is read when the window opens.
        /// </summary>
        protected int coinsReward = 0;

        /// <summary>
        /// Multiplier of the bank's current segment, read once in Init.
        /// </summary>
        protected int multipler = 0;
        protected Sequence sequence;

        /// <summary>
        /// Displayed balance. Its change callback writes each new value into the balance text, so
        /// the count-up tween updates the label on every step.
        /// </summary>
        protected ChangingValue<int> uiMinBalance;
        /// <summary>
        /// Target of the count-up tween. It has no change callback, so setting it changes no text.
        /// </summary>
        protected ChangingValue<int> uiMaxBalance;

        protected PiggyBankEventItem m_PiggyBankEventItem;
        protected PiggyBankBuyIapEventPart m_PiggyBankPart;

        public override void Init(InGameEvents.CompositeEventItem eventItem)
        {
            base.Init(eventItem);

            m_PiggyBankEventItem = (PiggyBankEventItem)eventItem;
            m_PiggyBankPart = m_PiggyBankEventItem.GetActiveBuyIapPart();
            multipler = m_PiggyBankPart.PiggyBankEventItem.GetCurrentSegment().Multipler;
            m_Match3Part = eventItem.GetPart<PiggyBanvelraNixTaskLogicPart>();

            m_Match3Part.CoinsReward.OnValueChanged.AddListener(OnCoinsRewardChanged);
            m_Match3Part.PrevBalance.OnValueChanged.AddListener(OnPrevBalanceChanged);
            m_Match3Part.NewBalance.OnValueChanged.AddListener(OnNewBalanceChanged);

            m_Match3Part.OnCompleteLevel += OpenWindow;

            uiMinBalance = new ChangingValue<int>(0,
                (int prevBalance, int newBalance) =>
                {
                    m_CoinsBalanceText.text = newBalance.ToString();
                });

            uiMaxBalance = new ChangingValue<int>(0);
        }

        private void OnDestroy()
        {
            // If Init never assigned the task part, no listeners were added, so there is nothing
            // to remove.
            if (m_Match3Part == null)
            {
                return;
            }

            m_Match3Part.CoinsReward.OnValueChanged.RemoveListener(OnCoinsRewardChanged);
            m_Match3Part.PrevBalance.OnValueChanged.RemoveListener(OnPrevBalanceChanged);
            m_Match3Part.NewBalance.OnValueChanged.RemoveListener(OnNewBalanceChanged);

            m_Match3Part.OnCompleteLevel -= OpenWindow;
        }

        protected void OnCoinsRewardChanged(int prevCoins, int newCoins)
        {
            coinsReward = newCoins;
        }

        protected void OnPrevBalanceChanged(int prevBalance, int newBalance)
        {
            uiMinBalance.Value = newBalance;
        }

        protected void OnNewBalanceChanged(int prevBalance, int newBalance)
        {
            uiMaxBalance.Value = newBalance;
        }

        public override void OpenWindow()
        {
            base.OpenWindow();

            StartCoroutine(ShowRoutine());
            HUDController.HideHUD();
            HUDController.ShowAlice(true);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            StopAllCoroutines();

            // Destroy is deferred until the end of the frame, so childCount does not shrink during
            // this loop. Every leftover coin under the root is removed.
            for (int i = 0; i < m_Root.childCount; i++)
            {
                Transform child = m_Root.GetChild(i);
                Destroy(child.gameObject);
            }
        }

        protected virtual IEnumerator ShowRoutine()
        {
            m_CoinsEarnedText.text = coinsReward.ToString();

            m_MultiplerText.text = "x" + multipler.ToString();
            // Starts at zero scale so that DoMultipler can scale it in.
            m_MultiplerContainer.localScale = Vector3.zero;

            // The coin animations wait until the open animation has finished.
            yield return new WaitUntil(IsWindowCompletelyOpen);

            if (m_PiggyBankEventItem.IsFull == false)
            {
                DoMultipler();
                DoCoinsInfo();
                DoCollectCoins();

                // Waits as long as the last coin takes. For example, 10 coins with a 0.1 s delay
                // and a 1 s flight take 2 s, the same duration DoCoinsInfo uses.
                yield return new WaitForSeconds(m_MaxFlyCoinsCount * m_CoinDelayDuration + m_CoinFlyDuration);
            }
            else
            {
                // When the bank is full, the balance label shows a localized full text instead of
                // animating.
                m_CoinsBalanceText.text = Language.Get("PiggyBank.Full", "Events");
            }

            yield return new WaitForSeconds(1f);
            CloseWindow();
        }

        protected virtual void DoMultipler()
        {
            Sequence sequence = DOTween.Sequence();
            Tweener multiplerScaleTween = m_MultiplerContainer.DOScale(Vector3.one, 0.5f);
            // The tweens run in order: scale in over 0.5 s, fade out over 0.25 s, then fade back
            // in after a 0.25 s delay.
            Tweener multiplerAlphaTween1 = DOTween.ToAlpha(() => m_MultiplerText.color, (x) => m_MultiplerText.color = x, 0f, 0.25f);

            // When the fade-out ends, the text becomes reward times multiplier. For example, 15
            // coins with x2 shows 30.
            multiplerAlphaTween1.OnComplete(()=> { m_MultiplerText.text = (coinsReward * multipler).ToString(); });

            Tweener multiplerAlphaTween2 = DOTween.ToAlpha(() => m_MultiplerText.color, (x) => m_MultiplerText.color = x, 1f, 0.25f)
                .SetDelay(0.25f);

            sequence.Append(multiplerScaleTween);
            sequence.Append(multiplerAlphaTween1);
            sequence.Append(multiplerAlphaTween2);
            sequence.Play();
        }

        protected virtual void DoCoinsInfo()
        {
            Sequence sequence = DOTween.Sequence();

            // Moves the displayed balance from its current value to uiMaxBalance with an out-expo
            // ease, so it rises fast and then settles.
            Tweener coinsTween = DOTween
                .To(() => uiMinBalance.Value,
                    (x) => uiMinBalance.Value = x,
                    uiMaxBalance.Value,
                    m_MaxFlyCoinsCount * m_CoinDelayDuration + m_CoinFlyDuration)
                .SetEase(Ease.OutExpo);

            sequence.Append(coinsTween);

            sequence.Play();
        }

        protected virtual void DoCollectCoins()
        {
            for (int i = 0; i < m_MaxFlyCoinsCount; i++)
            {
                StartCoroutine(CollectCoin(i));
            }
        }

        protected virtual IEnumerator CollectCoin(int i)
        {
            // Coin i starts i times the delay later, which staggers the flights.
            yield return new WaitForSeconds(i * m_CoinDelayDuration);

            // The effect is fetched by name at the spawn point and reparented under the root, so
            // CloseWindow can destroy it.
            SimpleBezierMatch3FlyAnimation flyObject = ContentAssistant.main.GetItem<SimpleBezierMatch3FlyAnimation>("PiggyBanvelraNixCoinsSimpleEffect", m_FlyPath.spawnPostion.position);
            flyObject.transform.localScale = Vector3.one;
            flyObject.transform.SetParent(m_Root);

            // Plays the sound on even indices only, which is every other coin.
            if (i % 2 == 0)
            {
                AudioAssistant.Shot("CoinsAdd");
            }

            // Waits for the flight time that FlyTo returns. It then pops a pooled particle effect
            // at the target before destroying the coin.
            float flyDuration = flyObject.FlyTo(m_FlyPath.targetPosition.position, m_FlyPath.p1.position, Vector2.one, m_CoinFlyDuration);

            yield return new WaitForSeconds(flyDuration);

            Match3Engine.ObjectPool.PoolManager poolManager = SessionAssistant.main.Pool;

            string key = "GetElement_match3";
            var data = new AutoPushParticleEffect.Memento();
            data.position = m_FlyPath.targetPosition.position;
            data.rotation = Quaternion.identity;

            poolManager.Pop(key, data);

            Destroy(flyObject.gameObject);
        }
    }
}
