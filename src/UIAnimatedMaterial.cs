/*
 * Loops a named shader float on an Image's material: it rises linearly from _from to _to over
 * _duration, then holds _from for _delay, repeating on game time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnimatedMaterial : MonoBehaviour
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

    public Image _targetImage;

	void Start ()
    {
		if (_targetImage == null)
        {
            _targetImage = GetComponent<Image>();
        }
	}
	
	void Update ()
    {
        // Example with a duration of 1 and a delay of 2: the period is 3. At time 6.5, t is 0.5,
        // halfway to _to; at 7.5, t is 1.5, which holds _from.
        float t = Time.time % (_delay + _duration);

        //animate from _from to _to, then hold _from during the delay
        float value = (t < _duration) ? Mathf.Lerp(_from, _to, t / _duration) : _from;
        _targetImage.material.SetFloat(_paramName, value);
	}
}
