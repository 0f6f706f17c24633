namespace Pathfinding
{
    /// <summary>
    /// An entry of the binary heap Pathfinder2D keeps its open list in: the node's id and its cost
    /// F, which the search lowers when it finds a shorter way to the node.
    /// </summary>
    public class NodeSearch
    {
        public int ID;
        public float F;

        public NodeSearch(int id, float f)
        {
            ID = id;
            F = f;
        }
    }
}
