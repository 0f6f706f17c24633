/*
 * Plays the full gift animation when the gift is clicked. First it opens the gift, then spawns the
 * gift view and grows it toward showPosition, then flies it to a target in the game UI and
 * destroys it. PlayAnimation runs these steps in order through coroutines and sets IsPlaying while
 * they run. Subclasses can override each step. The shared sequence field always holds the tween
 * group that is currently running.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAnimatedGift : MonoBehaviour
{
    public Animator animController;

    public GameObject showPosition;
    public GameObject spawnPosition;
    public Button giftButton;

    /// <summary>
    /// Invoked with this component as soon as the final flight starts, not when it ends.
    /// </summary>
    public UnityAction<UIAnimatedGift> callback;

    public Gifts.GiftNode Origin;
    public UIBaseGift gift;

    public const float START_TWEEN_DURATION = 1f;
    public const float FLY_TO_POINT_DURATION = 0.666f;
    public const float FLY_TO_POINT_DELAY = 0.1f;

    protected Sequence sequence;

    protected bool m_IsPlaying;

    public const string OPENED_GIFT_ANIMATION = "Opened";
    public const string OPEN_GIFT_ANIMATION = "Open";
    public const string CLOSE_GIFT_ANIMATION = "Close";

    public bool IsPlaying {
        get {
            return m_IsPlaying;
        }
    }
    public void OnGiftClick() {
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation() {
        m_IsPlaying = true;
        // Waits for the open clip before anything is spawned.
        yield return StartCoroutine(OpenGift());
        yield return StartCoroutine(SendGiftStart());
        // Not awaited, so the callback below fires while the gift is still flying. Because
        // StartCoroutine runs SendGiftEnd up to its first yield, sequence already points at the
        // flight when the wait below checks it.
        StartCoroutine(SendGiftEnd());
        EventHelper.SafeCall(callback, this);
        yield return new WaitUntil(() => {
            return !sequence.IsPlaying();
        });
        m_IsPlaying = false;
    }

    public virtual IEnumerator SendGiftStart() {
        Spawn();
        var startPath = new Vector3[] { gift.transform.position, showPosition.transform.position };
        var startTween = gift.transform.DOPath(startPath, START_TWEEN_DURATION);
        // Starts at half size so the joined scale tween grows the gift to full size along the path
        // over START_TWEEN_DURATION.
        gift.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        var scaleTween = gift.transform.DOScale(Vector3.one, START_TWEEN_DURATION);
        sequence = DOTween.Sequence();
        sequence.Join(startTween);
        sequence.Join(scaleTween);
        sequence.Play();
        yield return new WaitUntil(() => {
            return !sequence.IsPlaying();
        });
    }

    public virtual IEnumerator SendGiftEnd() {
        sequence = DOTween.Sequence();
        // The spawned gift is destroyed once the flight finishes. After that, Unity's null check
        // on gift reads false, so a later Spawn creates a fresh one.
        sequence.OnComplete(() => {
            Destroy(gift.gameObject);
        });
        // Currency gifts fly to the on-screen item for their currency type, and every other gift
        // flies to the default target.
        if (Origin is ICurrencyGift) {
        var curGift = Origin as ICurrencyGift;

            var fly = gift.gameObject.FlyToPoint(showPosition,
                                                 curGift.ValueType.GetItemOnGameUI(),
                                                  FLY_TO_POINT_DURATION,
                                                  DG.Tweening.PathType.CatmullRom).SetDelay(FLY_TO_POINT_DELAY);
            sequence.Join(fly);
        } else {
            var fly = gift.gameObject.FlyToPoint(showPosition,
                                                 GameObjectExtensions.GetItemOnGameUI(),
                                                  FLY_TO_POINT_DURATION,
                                                  DG.Tweening.PathType.CatmullRom).SetDelay(FLY_TO_POINT_DELAY);
            sequence.Join(fly);
        }
        
        // Reparented under the main UI controller before the flight plays.
        gift.transform.SetParent(UIMainController.Instance.transform);
        sequence.Play();
        yield return new WaitUntil(() => {
            return !sequence.IsPlaying();
        });
    }

    public virtual IEnumerator OpenGift() {
        if (animController) {
            animController.Play(OPEN_GIFT_ANIMATION);
            // Waits for the length of the state that animator layer 0 reports at this moment.
            yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);
        }
    }

    public virtual void CloseGift() {
        if (animController) {
            animController.Play(CLOSE_GIFT_ANIMATION);
            // Evaluates the animator at once so the closed pose shows in this frame.
            animController.Update(0f);
        }
    }

    public virtual void Spawn() {
        // Builds the view only when none exists. Assigning Origin lets the subclass refresh its
        // own text.
        if (!gift) {
            gift = gameObject.InstantiateClone<UIBaseGift>(Origin.GetPrefab(), spawnPosition.transform, Sibling.SetAsLastSibling);
            gift.Origin = Origin;
            gift.transform.localScale = Vector3.one;
            gift.transform.localEulerAngles = Vector3.one;
        }
    }

    public virtual void Clear() {
        if (gift) {
            DestroyObject(gift.gameObject);
            // Clearing the reference makes the next Spawn instantiate again.
            gift = null;
        }
    }
}
