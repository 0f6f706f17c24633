/*
 * Holds the blade, blade overlay and rivet sprite layers that Lawnmower fills from
 * LawnmowerResources. Show and Hide toggle the whole blade object; Lawnmower keeps it hidden until
 * the line run starts.
 */
using Match3Engine.Builder.Resource;
using Match3Engine.ObjectPool;
using UnityEngine;

namespace Match3Engine.LawnmowerBuilder {
    public class LawnmowerBlade : MonoBehaviour {
        
        [SerializeField] SpriteComponent _rivet;
        [SerializeField] SpriteComponent _bladeOver;
        [SerializeField] SpriteComponent _blade;

        public SpriteComponent GetBlade() {
            return _blade;
        }

        public SpriteComponent GetRivet() {
            return _rivet;
        }

        public SpriteComponent GetBladeOver() {
            return _bladeOver;
        }
        
        public void Show() {
            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
        }
    }
}
