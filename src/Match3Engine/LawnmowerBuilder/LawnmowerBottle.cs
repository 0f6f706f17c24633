/*
 * Groups the mower's glass sprite and shader-driven liquid so they toggle together. Lawnmower
 * shows the bottle while it fills and hides it when the blade appears.
 */
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder {
    public class LawnmowerBottle : MonoBehaviour {
        
        [SerializeField] SpriteComponent _glass;
        [SerializeField] Liquid _liquid;

        
        public SpriteComponent GetGlass() {
            return _glass;
        }

        public Liquid GetLiquid() {
            return _liquid;
        }
        
        public void Show() {
            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }
    }
}
