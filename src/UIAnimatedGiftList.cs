/*
 * Shows a list of Product gifts as UI clones at fixed placements and later flies them away. Init
 * destroys any existing gift objects and clones a fresh UI for each product. SendGiftEnd moves
 * every gift under the main UI and flies each Product gift to its source's in-game UI point inside
 * one DOTween sequence. When that sequence completes, it triggers the close animation and destroys
 * all gifts. Show and Hide toggle the object only while Init has not yet run.
 */
using DG.Tweening;
using Products;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIAnimatedGiftList : UIAnimatedProduct
{
    public Transform[] placements;
    public TMP_Text level = null;
    public UnityEvent OnStateChange;
    private List<UIBaseProduct> m_gifts = new List<UIBaseProduct>();
    public List<UIBaseProduct> Gifts { get { return m_gifts; } }
    private bool m_init = false;

    private List<Product> list;


    [SerializeField] private UIAssetReferences references;
    /// <summary>
    /// Assets are loaded on Awake only when a references asset is assigned.
    /// </summary>
    private void Awake()
    {
        if (references)
            references.LoadAssets();
    }

    public override IEnumerator SendGiftStart()
    {
        // There is no start phase, so the coroutine ends at once.
        yield break;
    }


    public override IEnumerator SendGiftEnd()
    {
        sequence = DOTween.Sequence();
        // Gifts are destroyed only in OnComplete, after every joined fly tween has finished.
        sequence.OnComplete(() =>
        {
            if (animController)
                animController.SetTrigger(CLOSE_GIFT_ANIMATION);

            for (int i = 0; i < m_gifts.Count; i++)
            {
                var gift = m_gifts[i];
                Destroy(gift.gameObject);
            }
            m_gifts.Clear();
        });
        for (int i = 0; i < m_gifts.Count; i++)
        {
            UIBaseProduct gift = m_gifts[i];
            // Only gifts whose Origin is a Product get a fly tween; the others are just
            // reparented.
            if(gift.Origin is Product)
            {
                Product product = gift.Origin as Product;
                var tween = gift.gameObject.FlyToPoint(gift.gameObject, product.Source.GetItemOnGameUIByProductSource(), FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D).SetDelay(FLY_TO_POINT_DELAY);
                sequence.Join(tween);
            }
            // Every gift, whether or not it flies, is moved under the main UI controller's
            // transform.
            gift.transform.SetParent(MonoSingleton<UIMainController>.Instance.transform);

        }
        sequence.Play();
        // The coroutine waits here until the sequence stops playing.
        yield return new WaitUntil(() => !sequence.IsPlaying());
    }

    public void Init(List<Product> list)
    {
        m_init = true;

        for (int i = 0; i < m_gifts.Count; i++)
        {
            Destroy(m_gifts[i].gameObject);
        }
        m_gifts.Clear();
        this.list = list;

        for (int i = 0; i < list.Count; i++)
        {
            int index = i;
            // Products beyond the number of placements go to a random placement. Integer
            // Random.Range excludes its maximum, so with 3 placements the extras land on index 0
            // or 1.
            UIBaseProduct gift = placements.Length <= index ?
                this.InstantiateClone(list[index].Source.GetUI(), placements[UnityEngine.Random.Range(0, placements.Length - 1)], Sibling.SetAsLastSibling) :
                this.InstantiateClone(list[index].Source.GetUI(), placements[index], Sibling.SetAsLastSibling);
            gift.Origin = list[index];
            m_gifts.Add(gift);
        }
    }

    public void Hide()
    {
        // Once Init has run, Show and Hide do nothing and OnStateChange is not raised.
        if (!m_init)
        {
            gameObject.SetActive(false);
            OnStateChange.SafeCall();
        }
    }

    public void Show()
    {
        if (!m_init)
        {
            gameObject.SetActive(true);
            OnStateChange.SafeCall();
        }
    }
}
