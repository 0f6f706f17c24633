/*
 * Zoom strategy that returns the target zoom at once.
 */
using DG.Tweening;
using UnityEngine;

public class ImmediateCameraZoom : ICameraZoom
{
    public float Zoom(float currentZoom, float targetZoom)
    {
        return targetZoom;
    }
}
