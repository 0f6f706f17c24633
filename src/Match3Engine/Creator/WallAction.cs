/*
 * Editor action that adds, removes or toggles a wall on the right or top side of a clicked cell. A
 * cell has a wall on a side when one of its child Wall components has the matching h flag: true
 * for top, false for right. DoAction checks this and calls SetWall with the wanted state. SetWall
 * checks again and returns if the cell is already in that state. Otherwise it builds a new wall
 * from the "Wall" item, offset 0.41 units toward that side, or destroys the child walls on that
 * side.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Добавляет\удаляет стену
    /// </summary>
    public class WallAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;
        public WallSide ThisWall;
        public enum WallSide { rightWall, topWall };
        /// <summary>
        /// Whether the cell already holds a wall on this side; refreshed before each action.
        /// </summary>
        private bool hasWall;

        /// <summary>
        /// Both action entry points use this test, so a wall made outside SetWall is recognised
        /// only if it is a child of the slot and its h flag is set.
        /// </summary>
        private bool HasWallOn(Slot s)
        {
            foreach (Wall w in s.GetComponentsInChildren<Wall>())
                if (w && w.h == (ThisWall == WallSide.topWall)) return true;
            return false;
        }

        public override void DoAction(CreatorSlot slot)
        {
            
            CreatorFieldAssistant.main.Ischanged = true;
            hasWall = HasWallOn(slot.Slot);
            // Toggle uses the state read just above; Add and Remove ignore it, because SetWall
            // checks again.
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasWall " + hasWall + " ");
                    SetWall(!hasWall, slot);
                    break;
                case CreatorActionType.Add:
                    Debug.Log("Add action");
                    SetWall(true, slot);
                    break;
                case CreatorActionType.Remove:
                    Debug.Log("Remove action");
                    SetWall(false, slot);
                    break;
            }            
        }

        public void SetWall(bool value, CreatorSlot slot)
        {        
            Slot s = slot.Slot;
            // The check is repeated here because SetWall is public and can be called without going
            // through DoAction.
            hasWall = HasWallOn(s);

            Debug.Log("Set wall,  value" + value + ", hasWall " + hasWall + " ");
            
            if (value) {
                if (hasWall) return;
                if (ThisWall == WallSide.rightWall) {
                    GameObject wall = ContentAssistant.main.GetItem("Wall");
                    // The wall is placed 0.41 units right of the cell centre and parented to the
                    // slot, so later HasWallOn calls on this cell find it.
                    wall.transform.position = new Vector3(s.transform.position.x + 0.41f, s.transform.position.y, s.transform.position.z);
                    wall.name = "WallV_" + s.x + "x" + s.y;
                    wall.transform.parent = s.transform;
                    Wall w = wall.GetComponent<Wall>();
                    w.x = s.x;
                    w.y = s.y;                    
                    w.h = false;
                    w.Initialize();
                } else if (ThisWall == WallSide.topWall) {
                    // The horizontal variant is rotated -90 degrees around z and moved 0.41 units
                    // up instead of right.
                    GameObject wall = ContentAssistant.main.GetItem("Wall", new Vector3(), Quaternion.Euler(0, 0, -90), null);
                    wall.transform.position = new Vector3(s.transform.position.x, s.transform.position.y + 0.41f, s.transform.position.z);
                    wall.name = "WallH_" + s.x + "x" + s.y;
                    wall.transform.parent = s.transform;
                    Wall w = wall.GetComponent<Wall>();
                    w.x = s.x;
                    w.y = s.y;
                    w.h = true;
                    w.Initialize();
                }

            } else {
                Debug.Log("Delete wall ");
                if (!hasWall) return; {

                    Wall[] w = s.GetComponentsInChildren<Wall>();
                    for(int i = 0; i < w.Length; i++) {
                        if (w[i]) {
                            // Only walls on the configured side are destroyed; removing a right
                            // wall keeps a top wall in the same cell.
                            if (ThisWall == WallSide.rightWall && !w[i].h) Destroy(w[i].gameObject);
                            if (ThisWall == WallSide.topWall && w[i].h) Destroy(w[i].gameObject);
                        }
                    }
                }
            }
        }
    }
}
