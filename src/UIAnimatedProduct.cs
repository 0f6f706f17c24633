/*
 * Animated gift. On click it plays its open animation and spawns the reward view. It then tweens
 * the view from the spawn point to showPosition while scaling it to full size, flies it to the
 * game UI element for its source, and destroys it. PlayAnimation runs these steps in order and
 * fires callback once the fly-out has started. m_IsPlaying blocks further clicks until the fly-out
 * ends. Origin must be set before a click, because Spawn and SendGiftEnd read its source.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAnimatedProduct : MonoBehaviour
{
	public const string OPENED_GIFT_ANIMATION = "Opened";

	public const string OPEN_GIFT_ANIMATION = "Open";

	public const string CLOSE_GIFT_ANIMATION = "Close";

	public const float START_TWEEN_DURATION = 1f;

	public const float FLY_TO_POINT_DURATION = 0.666f;

	public const float FLY_TO_POINT_DELAY = 0.1f;

	public Animator animController;

	public GameObject showPosition;

	public GameObject spawnPosition;

	public Products.Product Origin;

	[SerializeField]
	private UIBaseProduct gift;

	public Button giftButton;

	public UnityAction<UIAnimatedProduct> callback;

	protected Sequence sequence;

	protected bool m_IsPlaying;

	public UIBaseProduct Gift
	{
		get
		{
			return this.gift;
		}
	}

	public bool IsPlaying
	{
		get
		{
			return this.m_IsPlaying;
		}
	}

	public void OnGiftClick()
	{
		// Clicks during a running animation are ignored.
		if (!this.IsPlaying)
		{
			base.StartCoroutine(this.PlayAnimation());
		}
	}

	public IEnumerator PlayAnimation()
	{
		this.m_IsPlaying = true;
		yield return base.StartCoroutine(this.OpenGift());
		yield return base.StartCoroutine(this.SendGiftStart());
		// This step is not awaited, so callback fires as the gift starts flying. The wait below
		// watches the sequence that SendGiftEnd assigned before its first yield.
		base.StartCoroutine(this.SendGiftEnd());
		EventHelper.SafeCall<UIAnimatedProduct>(this.callback, this);
		yield return new WaitUntil(() => !this.sequence.IsPlaying());
		this.m_IsPlaying = false;
		yield break;
	}

	public virtual IEnumerator SendGiftStart()
	{
		this.Spawn();
		// The gift starts at half scale and grows to full size over START_TWEEN_DURATION (1
		// second) while moving to showPosition.
		this.gift.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		this.sequence = DOTween.Sequence();
		this.sequence.Join(this.gift.transform.DOPath(new Vector3[]
		{
			this.gift.transform.position,
			this.showPosition.transform.position
		}, START_TWEEN_DURATION, PathType.Linear));
		this.sequence.Join(this.gift.transform.DOScale(Vector3.one, START_TWEEN_DURATION));
		this.sequence.Play<Sequence>();
		yield return new WaitUntil(() => !this.sequence.IsPlaying());
		yield break;
	}

	public virtual IEnumerator SendGiftEnd()
	{
		this.sequence = DOTween.Sequence();
		this.sequence.OnComplete(delegate
		{
			// Destroys the gift when the flight completes. Unity checks then treat the field as
			// null, so a later Spawn creates a new view.
			UnityEngine.Object.Destroy(this.gift.gameObject);
		});
		// Flies from showPosition to the UI item for this source along a CatmullRom path, waiting
		// 0.1 seconds first and taking 0.666 seconds.
		this.sequence.Join(this.gift.gameObject.FlyToPoint(this.showPosition, this.Origin.Source.GetItemOnGameUIByProductSource(), FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D).SetDelay(FLY_TO_POINT_DELAY));
		this.gift.transform.SetParent(MonoSingleton<UIMainController>.Instance.transform);
		this.sequence.Play<Sequence>();
		yield return new WaitUntil(() => !this.sequence.IsPlaying());
		yield break;
	}

	public virtual IEnumerator OpenGift()
	{
		if (this.animController)
		{
			this.animController.Play("Open");
			// Waits twice the length reported for layer 0's current state. For example, a
			// 0.5-second state waits 1 second.
			float length = this.animController.GetCurrentAnimatorStateInfo(0).length * 2f;
			yield return new WaitForSeconds(length);
		}
		yield break;
	}

	public virtual void CloseGift()
	{
		if (this.animController)
		{
			this.animController.Play("Close");
			// Updating with zero time applies the Close state at once instead of on the next
			// frame.
			this.animController.Update(0f);
		}
	}

	public virtual void Spawn()
	{
		if (!this.gift)
		{
			// Spawns a clone of the source's UI prefab under spawnPosition as its last child, but
			// only if no gift view exists yet.
			this.gift = base.gameObject.InstantiateClone(this.Origin.Source.GetUI(), this.spawnPosition.transform, Sibling.SetAsLastSibling);
			this.gift.Origin = this.Origin;
			this.gift.transform.localScale = Vector3.one;
			this.gift.transform.localEulerAngles = Vector3.one;
		}
	}

	public virtual void Clear()
	{
		if (this.gift)
		{
			UnityEngine.Object.DestroyObject(this.gift.gameObject);
			this.gift = null;
		}
	}
}
