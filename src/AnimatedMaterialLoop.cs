/*
 * Animates a float property on the sprite's shared material in a repeating cycle: a ramp from one
 * value to another, then a hold at the start value.
 */
using UnityEngine;

public class AnimatedMaterialLoop : MonoBehaviour
{
    [SerializeField]
    private string _paramName;
    [SerializeField]
    private float _from;
    [SerializeField]
    private float _to;
    [SerializeField]
    private float _duration;
    [SerializeField]
    private float _delay;

    private SpriteRenderer _targetImage;

    void Start()
    {
        _targetImage = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        var t = Time.time % (_delay + _duration);
        // Example: with delay 1 and duration 2 the cycle is 3 seconds; at time 4.5, t is 1.5,
        // giving 75% of the way to _to; for t from 2 to 3 the value holds at _from.
        var val = t < _duration ? Mathf.Lerp(_from, _to, t / _duration) : _from;
        _targetImage.sharedMaterial.SetFloat(_paramName, val);
    }
}
