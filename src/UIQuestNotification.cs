/*
 * Pools quest notification elements per template type and staggers the ones shown at the same
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIQuestNotification : MonoBehaviour {

    [Expanded]
    public UIQuestNotificationElementArraySO templates;
    public Vector2 offset;

    private int m_count;

    private Dictionary<string, ObjectsPool<UIQuestNotificationElement>> m_elementsPool = new Dictionary<string, ObjectsPool<UIQuestNotificationElement>>();
       

	void Start () 
    {
		foreach(UIQuestNotificationElement t in templates.array)
        {
            t.m_parent = this;
            m_elementsPool.Add(t.type, new ObjectsPool<UIQuestNotificationElement>(t, transform));
        }		
	}

    public void ShowNotification(string type, Sprite sprite, string text, float duration, bool right)
    {
        UIQuestNotificationElement newElement = m_elementsPool[type].Pop();
        m_count++;

        // With n notifications showing, duration and offset are scaled by n, so the third one at
        // duration 2 lasts 6 at offset times 3; OnElementDisable returns the element to its pool
        // and decrements n.
        duration *= m_count;

        newElement.ShowNotification(sprite, text, duration, right, offset * m_count);
    }

    public void OnElementDisable(UIQuestNotificationElement element)
    {
        m_elementsPool[element.type].Push(element);
        m_count--;
    }
}
