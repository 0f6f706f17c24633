/*
 * Skin component that shows or hides all direct children of its transform together. Children are
 * captured once in Start, so SetSkin before Start touches nothing. The public tween field is
 * completed by the customizable building before a new skin change.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinChildItem : BuildingSkinComponent
{
    protected int childCount;
    protected bool _value;

    public GameObject[] childs;
    public Tweener tween;

    /// <summary>
    /// Captures only the children present at Start; children added later are not toggled.
    /// </summary>
    protected virtual void Start ()
    {
        childCount = transform.childCount;
        childs = new GameObject[childCount];
        for (var i = 0; i < childCount; i++)
        {
            childs[i] = transform.GetChild(i).gameObject;
        }
    }

    public override void SetSkin(bool value, BuildingTransitionType type)
    {
        for (var i = 0; i < childCount; i++)
        {
            childs[i].SetActive(value);
        }
    }

    public override void OnComplete()
    {
      
    }
}
