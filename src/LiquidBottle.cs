/*
 * Tracks a fill level that animates toward a target value. FillIn moves the target
 * FillingProgressLimit within 0..Capacity and, if no animation is running, starts a coroutine. The
 * coroutine steps FillingProgress toward the target each frame, raising start, per-frame and
 * finish events, and then OnFilled or OnEmptied. ReservedCapacity is a separate counter, clamped
 * the same way, which the animation never touches. The _processing flag keeps at most one
 * coroutine running, so FillIn calls made mid-animation only move the target that the running loop
 * chases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Match3Engine;

public class LiquidBottle : MonoBehaviour, ILiquidBottle
{
    private float _capacity;
    private bool _processing;
    
    public UnityAction<LiquidBottle> OnFilled;
    public UnityAction<LiquidBottle> OnEmptied;
    public UnityAction<LiquidBottle> OnProccesing;
    public UnityAction<LiquidBottle> OnProccessingStart;
    public UnityAction<LiquidBottle> OnProccessingFinish;

    public float ReservedCapacity { get; private set; }
    public float FillingProgress { get; private set; }
    public float FillingProgressLimit { get; private set; }
    
    public float Capacity {
        get {
            return _capacity;
        }
        set {
            // Negative values become 0. A Capacity of 0 makes Filled and Emptied both true at zero
            // progress.
            _capacity = Mathf.Clamp(value, 0f, float.MaxValue);
        }
    }
    
    public bool Filled => Capacity <= FillingProgress;
    public bool Emptied => FillingProgress <= 0f;
    public bool FullReserve => Capacity <= ReservedCapacity;
    public bool EmptyReserve => ReservedCapacity <= 0f;
    
    public float ProccesSpeed { get; set; }
    

    public void ReserveCapacity(float amount)
    {
        var value = Mathf.Clamp(ReservedCapacity + amount, 0f, Capacity);
        
        // True exactly when the clamped value differs from the current one. Example: Capacity 10,
        // reserved 8 and amount 5 give 13, which clamps to 10.
        if (ReservedCapacity != value && ReservedCapacity < value || value < ReservedCapacity)
        {
            ReservedCapacity = value;
        }
    }
    
    public void FillIn(float amount)
    {
        var value = Mathf.Clamp(FillingProgressLimit + amount, 0f, Capacity);
        // The sound plays on every call, even when the clamp leaves the limit unchanged.
        AudioAssistant.Shot(AudioAssistant.Sound.Filling_Jar);
        if (FillingProgressLimit != value && FillingProgressLimit < value || value < FillingProgressLimit)
        {
            FillingProgressLimit = value;
            
            if (!_processing)
            {
                StartCoroutine(ProccesRoutine());
            }
        }
    }

    public override string ToString()
    {
        return string.Format("{0} Liquid: {1}, FillingProgress: {2}, FillingProgressLimit: {3}, Capacity: {4}, Filled: {5}, Emptied: {6}", gameObject.name, ReservedCapacity.ToString(), FillingProgress.ToString(), FillingProgressLimit.ToString(), Capacity.ToString(), Filled.ToString(), Emptied.ToString());
    }

    private IEnumerator ProccesRoutine()
    {
        _processing = true;
        
        EventHelper.SafeCall(OnProccessingStart, this);
        // Exact equality is reached because Mathf.MoveTowards returns the target once it is within
        // one step. ProccesSpeed must be positive, or progress never moves and the loop keeps
        // yielding.
        while (FillingProgress != FillingProgressLimit)
        {
            FillingProgress = Mathf.MoveTowards(FillingProgress, FillingProgressLimit, Time.deltaTime * ProccesSpeed);
            EventHelper.SafeCall(OnProccesing, this);
            yield return 0;
        }
        _processing = false;
        EventHelper.SafeCall(OnProccessingFinish, this);
        
        // Filled is tested first, so with Capacity 0 OnFilled fires and OnEmptied does not.
        if (Filled)
        {
            EventHelper.SafeCall(OnFilled, this);
        }
        else if (Emptied)
        {
            EventHelper.SafeCall(OnEmptied, this);
        }
    }
}
