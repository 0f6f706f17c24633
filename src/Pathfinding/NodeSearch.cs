namespace Pathfinding
{
    /// <summary>
    /// An entry of the binary heap Pathfinder2D keeps its open list in: the node's id and its cost
    /// F, which the search lowers when it finds a shorter way to the node.
    /// </summary>
    public class NodeSearch
    {
        public int ID;
        public int F;

        public NodeSearch(int id, int f)
        {
            ID = id;
            F = f;
        }
    }
}
