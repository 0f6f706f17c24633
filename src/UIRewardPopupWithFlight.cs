/*
 * Extends the reward popup so the gift elements fly to their anchors after the window reaches the
 * Opened state, optionally after a delay. All flights are joined into one sequence, whose
 * completion closes the window. With useStartPosition, the grid layout is disabled and elements
 * start at startPosition with the grid cell size; the camera stays frozen until close. A duplicate
 * gift is hidden and replaced by DUPLICATE_MAX_COUNT clones that fly together. An optional coin
 * effect follows each flight and is stopped and destroyed on arrival.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CustomTween;

public class UIRewardPopupWithFlight : UIRewardPopup {
    public bool useStartPosition;
    public float delay;
    public Vector3 startPosition;

    public const string SEND_GIFTS = "SendGifts";

    [SerializeField]
    private float _flyDelay = 0.05f;

    [SerializeField]
    private float _flyEffectDelay = 0.05f;

    public const int DUPLICATE_MAX_COUNT = 5;
    public const float DUPLICATE_FLY_DELAY = 0.05f;

    public DOTweenHelper productsFlyHelper;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        OnCurrentWindowState += OnWindowStateChanged;
    }

    public override void OpenWindow() {
        if (useStartPosition)
        {
            // Turned off so the positions set below are kept; CloseWindow turns it back on.
            layout.enabled = false;
        }
        base.OpenWindow();

        CameraController.Instance.IsFreezed = true;

        for (int i = 0; i < gifts.Count; i++)
        {
            RectTransform child = (RectTransform)gifts[i].transform;

            child.rotation = Quaternion.identity;

            if (useStartPosition)
            {
                child.sizeDelta = layout.cellSize;
                child.position = startPosition;
            }
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        CameraController.Instance.IsFreezed = false;
        layout.enabled = true;
    }

    public void OnWindowStateChanged(WindowState state)
    {
        if (state == WindowState.Opened)
        {
            // A positive delay waits through a coroutine before sending.
            if (delay > 0f)
                StartCoroutine(SendRoutine(delay));
            else
                SendProducts();
        }
    }

    protected void SendProducts()
    {
        var seq = DOTween.Sequence();

        CurrencySettings currencySettings = ResourceManager.GetCurrencySettings();

        GameObject gcEffect = currencySettings.FindEffect(SoftCurrencyType.Coins);

        for (var i = 0; i < gifts.Count; i++) {
            var g = gifts[i];

            g.transform.position = useStartPosition ? startPosition : g.transform.position;

            // A gift with no anchor for its endPointId is left in place and is not flown.
            var end = MonoSingleton<UIMainController>.Instance.anchorController.GetAnchor(g.endPointId);

            if (end != null) {
                if (g.duplicate)
                {
                    SendDuplicate(seq, g, end, gcEffect);
                }
                else
                {
                    SendSingle(seq, g, end, gcEffect, _flyDelay, _flyEffectDelay);
                }
            }
        }

        // Join makes every flight run in parallel, so the window closes once the longest one ends.
        // The whole sequence starts after _flyDelay.
        seq.OnComplete(() => CloseWindow());

        seq.SetDelay(_flyDelay);
        seq.Play();
    }

    protected IEnumerator SendRoutine(float delay) {
        yield return new WaitForSeconds(delay);

        SendProducts();
    }

    protected void SendDuplicate(Sequence seq, UIBaseProduct gift, IAnchor endPosition, GameObject effect) {
        // The hidden original stays under the layout, whose children the base CloseWindow
        // destroys.
        gift.gameObject.SetActive(false);

        var tempSeq = DOTween.Sequence();
        for (int i = 0; i < DUPLICATE_MAX_COUNT; i++)
        {
            // Each clone is centred, placed on the original and has its text hidden. Its
            // completion handler finds nothing to remove from gifts and only destroys the clone.
            var g = gameObject.InstantiateClone(gift);

            ((RectTransform)g.transform).anchorMin = Vector2.one * 0.5f;
            ((RectTransform)g.transform).anchorMax = Vector2.one * 0.5f;
            g.transform.position = gift.transform.position;

            g.gameObject.SetActive(true);
            g.text.gameObject.SetActive(false);

            SendSingle(tempSeq, g, endPosition, effect, _flyDelay, _flyEffectDelay);
        }

        seq.Join(tempSeq);
    }

    protected void SendSingle(Sequence seq, UIBaseProduct gift, IAnchor endPosition, GameObject effect, float flyDelay = 0f, float flyEffectDelay = 0f)
    {
        var flyHardCurrency = productsFlyHelper.Play(gift.transform, gift.transform.position, endPosition.Position.position, SEND_GIFTS, targetCanvasGroup: gift.canvasGroup);

        // On arrival the gift leaves the list and is destroyed 0.1 s later.
        flyHardCurrency.OnComplete(() => {
            gifts.Remove(gift);
            Destroy(gift.gameObject, 0.1f);
        });

        seq.Join(flyHardCurrency);

        // Эффекты нужны после. Не ломай пожалуйста, если ты верстальщик
        if (effect)
        {
            // The effect copy flies the same path as the gift. On arrival its parts are stopped
            // over 0.2 s and the object is destroyed after 0.3 s.
            GameObject newEffect = Instantiate(effect);
            newEffect.transform.position = gift.transform.position;
            var flyCoinEffect = productsFlyHelper.Play(newEffect.transform, gift.transform.position, endPosition.Position.position, SEND_GIFTS);

            flyCoinEffect.OnComplete(() => {
                Effect eff = newEffect.GetComponent<Effect>();
                if (eff)
                {
                    eff.Call<EffectPart>(x => {
                        x.Stop(0.2f);
                    });
                }

                Destroy(newEffect, 0.3f);
            });

            seq.Join(flyCoinEffect);
        }
    }
}
