using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The corn (item 11): a chip that carries the colour Id of simple chip it matches with. It
    /// keeps itself in the field's item cache so FireworkMiniLogic can count the corns on the
    /// board.
    /// </summary>
    public class Firework : MonoBehaviour
    {
        /// <summary>
        /// Colour (simple chip id) of this corn, set before Initialize.
        /// </summary>
        public int Id;

        /// <summary>
        /// Art of the corn for each colour id; the renderer shows the one for Id.
        /// </summary>
        [SerializeField] private List<Sprite> _colorSprites = new List<Sprite>();
        [SerializeField] private SpriteRenderer _renderer;

        private Chip _chip;

        private void Awake()
        {
            _chip = GetComponent<Chip>();
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        /// <summary>
        /// Gives the chip the corn's colour, so it matches with simple chips of that id, and shows
        /// the art of that colour.
        /// </summary>
        public void Initialize()
        {
            if (_chip)
            {
                _chip.id = Id;
            }

            if (_renderer && Id >= 0 && Id < _colorSprites.Count && _colorSprites[Id])
            {
                _renderer.sprite = _colorSprites[Id];
            }
        }
    }
}
