/*
 * Marker on a segmented bar that stores an integer value and shows it in its label. On Awake it
 * loads its sprite asset reference when one is set.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;


using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class UIProgressBarPart : MonoBehaviour
{
    [SerializeField]
    protected TMP_Text m_Info;

    [SerializeField]
    protected Image m_Image;

    [SerializeField]
    protected int m_Value;

    [SerializeField] protected UISpriteAssetReference reference;
    /// <summary>
    /// Exposed so a bar can hide a part's image.
    /// </summary>
    public Image Image { get { return m_Image; } } 
    private void Awake()
    {
        if (reference)
        {
            reference.LoadObject();
        }
    }
    public virtual int GetValue()
    {
        return m_Value;
    }

    public virtual void SetValue(int value)
    {
        this.m_Value = value;
        m_Info.text = value.ToString();
    }
}
