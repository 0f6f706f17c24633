/*
 * Runs one slide-in notification. ShowNotification fills the icon and text and stores the stay
 * time and offset. It then starts a DOTween move from the hidden position to the active position,
 * pinned to the top-right or top-left corner. When that tween completes, a coroutine waits
 * m_duration and starts a second tween back to the hidden position. That tween ends by
 * deactivating the object, and OnDisable then reports the element to m_parent. m_tweener always
 * holds the newest of these tweens.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestNotificationElement : MonoBehaviour
{
    /// <summary>
    /// Gets OnElementDisable when this object is disabled; an unassigned or destroyed parent makes
    /// OnDisable skip the call.
    /// </summary>
    [HideInInspector]
    public UIQuestNotification m_parent;
    public string type;
    [Space]
    public Image questIconImage;
    public TMPro.TMP_Text textElement;
    public Vector2 rightActivePosition;
    public Vector2 rightHiddenPosition;
    public Vector2 leftActivePosition;
    public Vector2 leftHiddenPosition;
    public RectTransform elementRectTransform;
    public float animDuration;

    private Tweener m_tweener;
    /// <summary>
    /// Seconds the element rests at its active position between the show tween and the hide tween.
    /// </summary>
    private float m_duration;
    /// <summary>
    /// On the right side it is added to the hidden start and subtracted from the active end; the
    /// left side does the opposite. For example, offset (0,50) with rightHidden (100,0) and
    /// rightActive (-100,0) tweens from (100,50) to (-100,-50).
    /// </summary>
    private Vector2 m_offset;


    public void ShowNotification(Sprite sprite, string text, float duration, bool right, Vector2 offset)
    {
        questIconImage.sprite = sprite;
        textElement.text = text;
        m_duration = duration;
        m_offset = offset;

        // Makes the element the first child of its parent before it is shown.
        elementRectTransform.SetAsFirstSibling();
        gameObject.SetActive(true);

        if (right)
        {
            ShowNotificationRight();
        }
        else
        {
            ShowNotificationLeft();
        }
    }

    /// <summary>
    /// False before the first show, and also during the m_duration wait, because no tween is
    /// running between show and hide.
    /// </summary>
    public bool IsTweenerPlaying()
    {
        return m_tweener != null && m_tweener.IsPlaying();
    }

    private void ShowNotificationRight()
    {
        // Anchors at (1,1), the parent's top-right corner, so every position below is measured
        // from that corner.
        elementRectTransform.anchorMin = Vector2.one;
        elementRectTransform.anchorMax = Vector2.one;
        elementRectTransform.anchoredPosition = rightHiddenPosition + m_offset;

        // The hide step is chained through OnComplete, so it only starts once the element has
        // reached its active position.
        m_tweener = DOTween.To(() => elementRectTransform.anchoredPosition,
                               (Vector2 v2) => elementRectTransform.anchoredPosition = v2,
                               rightActivePosition - m_offset, animDuration)
            .OnComplete(() => StartCoroutine(HideNotificationRightCoroutine()));
    }

    private void ShowNotificationLeft()
    {
        // Anchors at (0,1), the parent's top-left corner.
        elementRectTransform.anchorMin = Vector2.up;
        elementRectTransform.anchorMax = Vector2.up;
        elementRectTransform.anchoredPosition = leftHiddenPosition - m_offset;

        m_tweener = DOTween.To(() => elementRectTransform.anchoredPosition,
                               (Vector2 v2) => elementRectTransform.anchoredPosition = v2,
                               leftActivePosition + m_offset, animDuration)
            .OnComplete(() => StartCoroutine(HideNotificationLeftCoroutine()));
    }

    private IEnumerator HideNotificationRightCoroutine()
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(m_duration);
        HideNotificationRight();
    }

    private IEnumerator HideNotificationLeftCoroutine()
    {
        yield return new WaitForSeconds(m_duration);
        HideNotificationLeft();
    }

    private void HideNotificationRight()
    {
        // The return target is rightHiddenPosition with no offset applied.
        m_tweener = DOTween.To(() => elementRectTransform.anchoredPosition,
                               (Vector2 v2) => elementRectTransform.anchoredPosition = v2,
                               rightHiddenPosition, animDuration).OnComplete(SetGameObjectNotActive);
    }

    private void HideNotificationLeft()
    {
        m_tweener = DOTween.To(() => elementRectTransform.anchoredPosition,
                               (Vector2 v2) => elementRectTransform.anchoredPosition = v2,
                               leftHiddenPosition, animDuration).OnComplete(SetGameObjectNotActive);
    }

    private void SetGameObjectNotActive()
    {
        // Deactivating the object triggers OnDisable, which notifies the parent.
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        if (m_parent)
        {
            m_parent.OnElementDisable(this);
        }
    }
}
