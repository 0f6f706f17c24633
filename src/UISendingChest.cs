/*
 * Chest whose rewards fly out as product icons. Each icon is cloned at the spawn point, grows
 * while moving to a placement, then flies to its item on the game UI and is destroyed. All icon
 * sequences run in parallel inside one sequence. Its start raises OnSendStart, and its end raises
 * OnSendComplete and closes the chest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UISendingChest : UIChest
{
    public event Action<UIChest> OnSendStart;
    public event Action<UIChest> OnSendComplete;

    [SerializeField]
    protected RectTransform m_TooltipPosition;
    [SerializeField]
    protected RectTransform m_ProductsRoot;
    [SerializeField]
    protected RectTransform m_SpawnPosition;
    [SerializeField]
    protected List<RectTransform> m_Placements = new List<RectTransform>();

    public float startMoveDuration = 0.3f;
    public float endMoveDuration = 1f;

    protected Sequence sequence;

    public RectTransform TooltipPosition => m_TooltipPosition;

    public RectTransform ProductsRoot { get => m_ProductsRoot; set => m_ProductsRoot = value; }

    public RectTransform SpawnPosition => m_SpawnPosition;

    public List<RectTransform> Placements => m_Placements;

    public virtual void StartSend()
    {
        OnSendStart.SafeCall(this);
    }

    public virtual void CompleteSend()
    {
        OnSendComplete.SafeCall(this);
    }

    public virtual void SendRewards()
    {
        sequence = DOTween.Sequence();

        for (int i = 0; i < m_Products.Count; i++)
        {
            var product = m_Products[i];

            // m_Products and m_UIProducts are UIChest fields. Each product gets one UI clone here.
            var uiProduct = this.InstantiateClone(product.Source.GetUI(), m_ProductsRoot.transform, Sibling.SetAsLastSibling);

            uiProduct.transform.position = m_SpawnPosition.position;
            // Starts at 10% scale and reaches full size during the first leg.
            uiProduct.transform.localScale = Vector3.one * 0.1f;

            m_UIProducts.Add(uiProduct);
            uiProduct.Origin = product;

            // Products beyond the placement count reuse a random placement. The integer
            // Random.Range excludes its maximum, so with 4 placements the index is 0 to 2.
            RectTransform placement = i < m_Placements.Count ? m_Placements[i] : m_Placements[UnityEngine.Random.Range(0, m_Placements.Count - 1)];

            Sequence ps = DOTween.Sequence();

            Tween part1 = uiProduct.gameObject.FlyToPoint(m_SpawnPosition.gameObject, placement.gameObject, startMoveDuration, PathType.CatmullRom, PathMode.Full3D);
            Tween scale = uiProduct.transform.DOScale(Vector3.one, startMoveDuration);

            // Join runs the first flight and the scale together. Append then runs the flight to
            // the game UI after both finish.
            ps.Join(part1);
            ps.Join(scale);

            Tween part2 = uiProduct.gameObject.FlyToPoint(placement.gameObject, GameObjectExtensions.GetItemOnGameUIByProductSource(product.Source), endMoveDuration, PathType.CatmullRom, PathMode.Full3D);

            ps.Append(part2);
            ps.OnComplete(() =>
            {
                Destroy(uiProduct.gameObject);
            });

            // Joining every product sequence makes them run in parallel, so the whole send ends
            // when the longest one finishes.
            sequence.Join(ps);
        }

        sequence.OnPlay(() =>
        {
            StartSend();

        });

        sequence.OnComplete(() =>
        {
            CompleteSend();
            Close();
        });

        sequence.Play();
    }

    public RectTransform GetRandomPlacement()
    {
        if (m_Placements == null)
        {
            return null;
        }

        // With the integer overload, any placement from 0 to Count - 1 can be returned.
        return m_Placements[UnityEngine.Random.Range(0, m_Placements.Count)];
    }
}
