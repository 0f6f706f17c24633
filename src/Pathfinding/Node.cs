using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A cell of the Pathfinder2D grid: its column and row, its world position (x and y in the
    /// plane of the map, z the depth of the surface hit), whether it can be walked, and the A*
    /// search state (costs F = G + H, the parent on the path, the index in the sorted open list).
    /// </summary>
    public class Node : IWaypoint
    {
        public int x;
        public int y;
        public int ID;
        public float xCoord;
        public float yCoord;
        public float zCoord;
        public bool walkable;

        public int F;
        public int G;
        public int H;
        public Node parent;
        public int sortedIndex = -1;

        public Node(int x, int y, float yCoord, int id, float xCoord, float zCoord, bool walkable)
        {
            this.x = x;
            this.y = y;
            this.yCoord = yCoord;
            ID = id;
            this.xCoord = xCoord;
            this.zCoord = zCoord;
            this.walkable = walkable;
        }

        /// <summary>
        /// A copy of a grid cell reached from parent during the search.
        /// </summary>
        public Node(int x, int y, float yCoord, int id, float xCoord, float zCoord, bool walkable, Node parent)
            : this(x, y, yCoord, id, xCoord, zCoord, walkable)
        {
            this.parent = parent;
        }

        public Vector3 position
        {
            get { return new Vector3(xCoord, yCoord, zCoord); }
            set
            {
                xCoord = value.x;
                yCoord = value.y;
                zCoord = value.z;
            }
        }

        public WaypointType waypointType
        {
            get { return WaypointType.Point; }
        }
    }
}
