/*
 * Plays the emitter's configured sound whenever the object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioTrigger : AudioEmitter, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        PlayUISound();
    }
}
