/*
 * Snaps a horizontal ScrollRect's content to one x position per child item. Init precomputes those
 * positions, and Update eases the content toward the target index each frame, raising
 * OnValueChanged once it is close. A drag stops the easing. When the drag ends, a coroutine waits
 * until the ScrollRect's horizontal speed drops to maxScrollVelocity, then picks the nearest item
 * and resumes easing. NextItem and PreviousItem step one item and cancel any pending drag-end
 * check. Init must run before Update eases or a drag ends, because both index into the positions
 * list.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	[SerializeField]
	private Transform content;

    private ScrollRect scroll_rect;
    
    private System.Collections.Generic.List<float> positions;

    private int currentPosition;
    private int targetPosition;
    private bool isLerp;
    private bool _startDrag = true;

    private Coroutine checkDragEnd;

    private float timeStart;

    public float speed = 7.5f;
    public float maxScrollVelocity = 50f;

    public float minDistToSetValue = 1f;


    public int CurrentItem
    {
        get { return currentPosition; }
    }


    public event Action OnValueChanged;

    public Transform GetContent
    {
        get { return content; }
    }

    /// <summary>
    /// The current index is reset to 0 while the target becomes startPosition, so the content eases
    /// from wherever it is; OnValueChanged fires on arrival only if startPosition is not 0.
    /// </summary>
    public void Init(int startPosition)
    {
        isLerp = false;

        scroll_rect = gameObject.GetComponent<ScrollRect>();
        positions = new System.Collections.Generic.List<float>();

        currentPosition = targetPosition = 0;

        var gridLayout = content.GetComponent<UIHorizontalGridLayout>();

        // Items are spaced by a negative step, since later items need the content moved left. With
        // cell width 300, spacing 20 and paddings 10 and 30, the step is -(300+20+10) = -330,
        // giving positions 0, -330, -660.
        var offset = -1f * (gridLayout.cellSize.x + gridLayout.spacing.x + Mathf.Abs(gridLayout.padding.left - gridLayout.padding.right) / 2);

        positions.Add(0);

        for (int i = 1; i < content.childCount; i++)
        {
            positions.Add(positions[i - 1] + offset);
        }
        
        SetPosition(startPosition);
    }

    void Update()
    {  
        if (isLerp)
        {
            float newX;
            
            Vector3 lerpVal = content.transform.localPosition;
            // Moves a fixed fraction of the remaining distance each frame: with speed 7.5 at 60
            // fps that is about 0.125, so the approach slows as it nears the target.
            newX = Mathf.Lerp(lerpVal.x, positions[targetPosition], speed * Time.deltaTime);
            
            content.transform.localPosition = new Vector3(newX, content.transform.localPosition.y, content.transform.localPosition.z);

            // The index is committed as soon as the content is within minDistToSetValue, before
            // easing fully settles, and only when it actually changes, so the event fires once per
            // move.
            if (Mathf.Abs(positions[targetPosition] - content.transform.localPosition.x) < minDistToSetValue && currentPosition != targetPosition)
            {
                currentPosition = targetPosition;
                EventHelper.SafeCall(OnValueChanged);
            }

            // Easing stops only at a much tighter distance, so the final small approach continues
            // after the index and event have already updated.
            if (Mathf.Abs(positions[targetPosition] - content.transform.localPosition.x) < 0.005f)
            {
                isLerp = false;
            }
        }
    }

    public void NextItem()
    {
        // A pending drag-end check is cancelled so it cannot overwrite this button-driven target
        // when the scroll slows down later.
        if (checkDragEnd != null)
        {
            StopCoroutine(checkDragEnd);
        }

        if (currentPosition < (content.childCount - 1))
        {
            SetPosition(currentPosition + 1);
        }
    }

    public void PreviousItem()
    {
        if (checkDragEnd != null)
        {
            StopCoroutine(checkDragEnd);
        }

        if (currentPosition > 0)
        {
            SetPosition(currentPosition - 1);
        }
    }

    private void SetPosition(int position)
    {
        targetPosition = position;
        isLerp = true;
    }

    /// <summary>
    /// Positions decrease with index. The method finds the first position left of the target (the
    /// last index if none is), then compares it with its right neighbour. For target -400 with 0,
    /// -330, -660, it finds index 2 at distance 260 versus index 1 at distance 70, and returns 1. A
    /// target right of 0 returns 0.
    /// </summary>
    private int GetNearTarget(float target)
    {
        int idClosest = positions.Count - 1;

        for (int i = 0; i < positions.Count; i++)
        {
            if (positions[i] < target)
            {
                idClosest = i;
                break;
            }
        }

        float distLeft = Mathf.Abs(positions[idClosest] - target);
        float distRight = idClosest <= 0 ?  target : target - positions[idClosest - 1];
        distRight = Mathf.Abs(distRight);

        if (distRight < distLeft)
        {
            return idClosest != 0 ? idClosest - 1 : 0;
        }

        return idClosest;
    }

    private IEnumerator CheckDragEnd()
    {
        // Snapping waits until the ScrollRect's own inertia slows to maxScrollVelocity, so a fast
        // flick is allowed to travel before an item is chosen.
        while (Mathf.Abs(scroll_rect.velocity.x) > maxScrollVelocity)
        {
            var vel = scroll_rect.velocity;

            Debug.Log(vel.x);
            yield return new WaitForEndOfFrame();
        }            

        float pos = content.transform.localPosition.x;

        targetPosition = GetNearTarget(pos);

        isLerp = true;

        yield return null;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (checkDragEnd != null)
        {
            StopCoroutine(checkDragEnd);
        }

        // Easing is switched off so it does not fight the user's drag.
        isLerp = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (checkDragEnd != null)
        {
            StopCoroutine(checkDragEnd);
        }

        checkDragEnd = StartCoroutine(CheckDragEnd());
    }

    /// <summary>
    /// Left empty; implementing IDragHandler is what lets the EventSystem deliver begin and end
    /// drag events to this object.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
}
