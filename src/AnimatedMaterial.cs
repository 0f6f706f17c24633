/*
 * Animates a float material parameter on a SpriteRenderer, defaulting to this object's renderer.
 */
using UnityEngine;

public class AnimatedMaterial : MonoBehaviour
{
    [SerializeField] private string _paramName;
    [SerializeField] private float _from;
    [SerializeField] private float _to;
    [SerializeField] private float _duration;
    [SerializeField] private float _delay;

    public SpriteRenderer _targetImage;

    private void Start()
    {
        if(_targetImage == null)
        {
            _targetImage = this.GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        // Each cycle lasts _delay + _duration: the value lerps from _from to _to, then holds
        // _from. With duration 2 and delay 1, time 4 gives 4 % 3 = 1, which is halfway.
        float timeSet = Time.time % (_delay + _duration);

        var value = timeSet >= _duration ? _from : Mathf.Lerp(_from, _to, timeSet / _duration);

        _targetImage.material.SetFloat(_paramName, value);
    }
}
