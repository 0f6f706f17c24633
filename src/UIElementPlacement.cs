/*
 * Hands out preset positions by index and activates the chosen one before returning it.
 */
using System;
using UnityEngine;

public class UIElementPlacement : MonoBehaviour
{
    public RectTransform[] positions;
    
    public RectTransform GetPosition(int i)
    {
        // An index at or past Length is logged as an ArgumentOutOfRangeException rather than
        // thrown, and a new RectTransform is returned.
        if (i < positions.Length)
        {
            var place =  positions[i];
            place.gameObject.SetActive(true);
            return place;
        }
        Debug.LogException(new ArgumentOutOfRangeException($"Wrong position index - {i}."));
        return new RectTransform();
    }
}
