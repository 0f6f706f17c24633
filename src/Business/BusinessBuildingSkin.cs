/*
 * Base look of a building level: tints its sprites according to the building's display state and
 * shows or hides an optional ready marker.
 */
using UnityEngine;

namespace Business
{
    public class BusinessBuildingSkin : MonoBehaviour
    {
        public SpriteRenderer[] sprites;
        public GameObject readyState;

        public virtual void ChangeState(BusinessBuilding.State state)
        {
            // Visible gives opaque white and Transperent half alpha; Disable leaves the colours
            // unchanged, since BusinessBuilding hides the whole skin instead.
            switch (state)
            {
                case BusinessBuilding.State.Visible:
                    SetColor(new Color(1f, 1f, 1f, 1f));
                    break;
                case BusinessBuilding.State.Transperent:
                    SetColor(new Color(1f, 1f, 1f, 0.5f));
                    break;
            }
        }

        private void SetColor(Color color)
        {
            foreach (var sprite in sprites)
            {
                sprite.color = color;
            }
        }

        public void SetReady(bool value)
        {
            // readyState is optional; skins without it ignore ready changes.
            if (readyState)
            {
                readyState.SetActive(value);
            }
        }
    }
}
