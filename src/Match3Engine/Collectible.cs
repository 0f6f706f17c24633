/*
 * Base for chip behaviours carrying a public integer cId.
 */
namespace Match3Engine
{
    public abstract class Collectible : ChipBehaviour
    {
        public int cId;
    }
}
