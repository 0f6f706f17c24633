/*
 * Wall segment on the grid edge next to cell (x,y). When h is true it lies between (x,y) and
 * (x,y+1); otherwise it lies between (x,y) and (x+1,y). Initialize registers the wall with both
 * slots on their facing sides, or destroys it when either slot is missing. x and y must leave room
 * for the +1 index inside the slots array.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Wall : MonoBehaviour
    {
        public bool h;
        public int x = 4;
        public int y = 3;

        [SerializeField]
        private SpriteRenderer nodeTopSprite;

        [SerializeField]
        private SpriteRenderer nodeBottomSprite;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize()
        {
            if (h)
            {
                // Slot references use Unity's bool check, so a missing or destroyed slot fails the
                // test. For example, x=4, y=3 gives slot (4,3) a Top wall and its Top neighbour a
                // Bottom wall.
                if (FieldAssistant.main.field.slots[x, y] && FieldAssistant.main.field.slots[x, y + 1])
                {
                    FieldAssistant.main.GetNearSlot(x, y, Side.Top).SetWall(Side.Bottom, this);
                    FieldAssistant.main.GetSlot(x, y).SetWall(Side.Top, this);
                }
                else
                {
                    // Destroy is deferred to the end of the frame, so the rest of Initialize still
                    // runs.
                    Destroy(gameObject);
                }
            }

            if (!h)
            {
                if (FieldAssistant.main.field.slots[x, y] && FieldAssistant.main.field.slots[x + 1, y])
                {
                    FieldAssistant.main.GetNearSlot(x, y, Side.Right).SetWall(Side.Left, this);
                    FieldAssistant.main.GetSlot(x, y).SetWall(Side.Right, this);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

        public void SetTopNode(bool enable)
        {
            nodeTopSprite.gameObject.SetActive(enable);
        }

        public void SetBottomNode(bool enable)
        {
            nodeBottomSprite.gameObject.SetActive(enable);
        }
    }
}
