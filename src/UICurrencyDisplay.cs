/*
 * Shows one soft currency's amount and animates the number toward each new value reported by the
 * game controller.
 */
using Assets.Scripts.Core;
using DG.Tweening;
using UnityEngine;

public class UICurrencyDisplay : MonoBehaviour
{
	private int Value
	{
		get
		{
			return this.m_Value;
		}
		set
		{
			this.m_Value = value;
			this.currencyItem.SetText(value.ToString());
		}
	}

	private void Awake()
	{
		// Sets only the text, not the Value backing field; OnEnable sets both.
		int currency = MonoSingleton<StorageController>.Instance.Progress.GetCurrency(this.type);
		this.currencyItem.SetType(this.type);
		this.currencyItem.SetImage(this.type);
		this.currencyItem.SetText(currency.ToString());
	}

	public void OnEnable()
	{
		this.Value = MonoSingleton<StorageController>.Instance.Progress.GetCurrency(this.type);
		MonoSingleton<GameController>.Instance.OnCurrencyChanged += this.OnCurrencyChanged;
	}

	public void OnDisable()
	{
		// Guarded so that disabling does nothing when no GameController instance exists.
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= this.OnCurrencyChanged;
		}
	}

	private void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> arg)
	{
		if (this.type != type)
		{
			return;
		}
		// Because of integer division and Lerp's clamping, a rise under 50000 gets the minimum
		// duration, a rise of 50000 or more gets the maximum, and a drop gets the minimum.
		float duration = Mathf.Lerp(this.coinsTextAnimationDurationMin, this.coinsTextAnimationDurationMax, (arg.New - arg.Old) / 50000);
		// Killing earlier tweens on this display makes a new change continue from the number
		// currently shown.
		DOTween.Kill(this, false);
		Tween value = DOTween.To(() => this.Value, delegate(int x)
		{
			this.Value = x;
		}, arg.New, duration).SetEase(this.ease).SetTarget(this);
		value.Play<Tween>();
	}

	public SoftCurrencyType type;

	public UICurrencyItem currencyItem;

	private int m_Value;

	public float coinsTextAnimationDurationMin = 0.5f;

	public float coinsTextAnimationDurationMax = 2f;

	public Ease ease = Ease.OutExpo;
}
