/*
 * Gives the SpriteRenderer a random sprite from the array once at Start, then removes this
 * component, so the choice is never repeated.
 */
using UnityEngine;

namespace Match3Engine
{
    // Случайный спрайт из массива
    public class RandomSprite : MonoBehaviour
    {
        public Sprite[] sprites;

        public RandomSprite()
        {
        }

        private void Start()
        {
            int index = UnityEngine.Random.Range(0, sprites.Length);
            GetComponent<SpriteRenderer>().sprite = sprites[index];
            Destroy(this);
        }
    }
}
