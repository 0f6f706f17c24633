using UnityEngine;

/// <summary>
/// This behaviour writes a curve value into an animator float every frame while the state is
/// active, and Panther reads that float as its speed multiplier.
/// </summary>
public class MovingState : StateMachineBehaviour
{
    [SerializeField] private string _parameter;
    [SerializeField] private AnimationCurve _curve;

    private int _parameterHash;

    private void Awake()
    {
        _parameterHash = Animator.StringToHash(_parameter);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        // The curve is sampled by the fractional part of normalizedTime (progress within one loop).
        animator.SetFloat(_parameterHash, _curve.Evaluate(stateInfo.normalizedTime % 1f));
    }
}
