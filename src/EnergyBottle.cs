/*
 * Animates a bottle's fill level toward a target amount. AddLiquid and ResetBottle only change
 * _liquidFactor and start a coroutine that moves Liquid toward it each frame, raising a change
 * event every step and start, finish, full or empty events around the loop. While a coroutine
 * runs, _filling stops AddLiquid from starting another, so later calls only raise the target the
 * running loop chases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EnergyBottle : MonoBehaviour
{
	#region Properties
	public float Liquid { get; private set; }
	public float MaxLiquid { get; private set; }
	/// <summary>
	/// Uses the animated Liquid, not the target; MaxLiquid starts at 0, so until SetMaxLiquid is
	/// called the bottle counts as full and AddLiquid does nothing.
	/// </summary>
	public bool Full { get { return MaxLiquid <= Liquid; } }
	#endregion

	#region events
	public UnityAction<EnergyBottle> OnBottleFill;
	public UnityAction<EnergyBottle> OnBottleFillingStart;
	public UnityAction<EnergyBottle> OnBottleFillingFinish;
	public UnityAction<EnergyBottle> OnBottleUnfill;
	public UnityAction<EnergyBottle> OnBottleLiquidChange;
	#endregion

	#region Fields
	private bool _filling;
	private float _liquidFactor;
	#endregion

	#region Unity methods
	private void OnDestroy()
	{
		OnBottleFill = null;
		OnBottleFillingStart = null;
		OnBottleFillingFinish = null;
		OnBottleUnfill = null;
		OnBottleLiquidChange = null;
	}
	#endregion

	#region EnergyBottle methods
	public void ResetBottle()
	{
		_liquidFactor = 0;

		StartCoroutine(UnfilledRoutine());
	}


	public void SetMaxLiquid(float count)
	{
		MaxLiquid = count;
	}


	public void AddLiquid(float count)
	{
		if (!Full)
		{
			_liquidFactor = Mathf.Clamp(_liquidFactor + count, 0, MaxLiquid);

			if (!_filling)
			{
				StartCoroutine(FilledRoutine());
			}
		}
	}


	private IEnumerator FilledRoutine()
	{
		_filling = true;

		if (null != OnBottleFillingStart)
		{
			OnBottleFillingStart.Invoke(this);
		}

		while (Liquid < _liquidFactor)
		{
			// Fills at 7 units per second, so going from 0 to a target of 10 takes about 1.4
			// seconds; draining moves at 90 units per second.
			Liquid = Mathf.MoveTowards(Liquid, _liquidFactor, 7f * Time.deltaTime);
			if (null != OnBottleLiquidChange)
			{
				OnBottleLiquidChange.Invoke(this);
			}
			yield return null;
		}

		_filling = false;

		if (null != OnBottleFillingFinish)
		{
			OnBottleFillingFinish.Invoke(this);
		}

		if (Full && null != OnBottleFill)
		{
			OnBottleFill.Invoke(this);
		}
	}


	private IEnumerator UnfilledRoutine()
	{
		_filling = true;

		while (_liquidFactor < Liquid)
		{
			Liquid = Mathf.MoveTowards(Liquid, _liquidFactor, 90f * Time.deltaTime);
			if (null != OnBottleLiquidChange)
			{
				OnBottleLiquidChange.Invoke(this);
			}
			yield return 0;
		}

		_filling = false;

		if (!Full && null != OnBottleUnfill)
		{
			OnBottleUnfill.Invoke(this);
		}
	}
	#endregion
}
