/*
 * Plays a UI sound each time its RectTransform has turned through a set angle around z. This runs
 * only for a limited time after StartPlayer and requires the transform to be a RectTransform.
 */
using UnityEngine;

public class RotationAudioEmitter : AudioEmitter
{
    [SerializeField] private float _angle;  //угол через который нужно вопроизводить звук
    [SerializeField] private float _time;  //время через которое плеер выключиться

    [SerializeField] private float _offset; //стартовое смещение

    private float _startTime;
    private float _prevAngle;
    private float _sumAngle;

    public void StartPlayer()
    {
        // The offset seeds the sum, which shifts when the first sound fires.
        _sumAngle = _offset;
        _startTime = Time.time;
        _prevAngle = (transform as RectTransform).localRotation.eulerAngles.z;
        enabled = true;
    }

    void Update()
    {
        if (Time.time - _startTime >= _time)
        {
            enabled = false;
            return;
        }

        float deltaAngle = (transform as RectTransform).localRotation.eulerAngles.z - _prevAngle;
        // A backward step is wrapped into forward rotation; for example, moving from 350 to 10
        // degrees gives -340 + 360 = 20.
        if (deltaAngle < 0)
            deltaAngle += 360;
        _sumAngle += deltaAngle;

        _prevAngle = (transform as RectTransform).localRotation.eulerAngles.z;

        if ((_sumAngle > _angle))
        {
            // Subtracting keeps the remainder for the next sound, and at most one sound plays per
            // frame.
            _sumAngle -= _angle;
            PlayUISound();
        }
    }
}
