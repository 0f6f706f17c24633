/*
 * Coin stack sitting on a ground tile. Power is the number of coins, shown by enabling the first
 * power renderers. Each Attack reports one coin to the session logic and removes it, and the
 * parent composite is destroyed once no coins remain.
 */
using UnityEngine;

namespace Match3Engine
{
    public class CoinContent : ContentItem
    {
        [SerializeField] private Core.ArtRootComponent _artRoot;

        [SerializeField] private SpriteRenderer[] _coinRenderers;

        private int _power;

        public override Core.ArtRootComponent ArtRoot => _artRoot;

        public void Initialize(int power)
        {
            // Clamped to the renderer count. With 3 renderers, power 5 becomes 3, and SetCoin(2)
            // enables all three.
            _power = Mathf.Clamp(power, 0, _coinRenderers.Length);
            FieldAssistant.main.CacheItem(this);
            SetCoin(_power - 1);
        }

        public override bool Attack()
        {
            AudioAssistant.Shot("Coin_Crush");
            
            var source = SessionAssistant.logic;
            source.Collect(new CollectItemData
            {
                id = 14,
                item = transform,
                bornPos = GetParent().GetSlot().transform.position,
                prefabName = "GroundCoinCollectEffect",
                upScale = 1f,
            });

            // Example: power 2 drops to 1 on the first hit and one coin stays visible; the second
            // hit reaches 0 and destroys the parent.
            if (0 < --_power)
            {
                SetCoin(_power - 1);
            }
            else
            {
                GetParent().Destroy();
            }

            return true;
        }

        private void SetCoin(int skin)
        {
            for (var i = 0; i < _coinRenderers.Length; i++)
            {
                _coinRenderers[i].enabled = i <= skin;
            }
        }
    }
}
