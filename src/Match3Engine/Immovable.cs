/*
 * Base for slot items that carry an id and an Initialize step.
 */
namespace Match3Engine
{
    public abstract class Immovable : ChipBehaviour
    {
        public int id;
        
        public abstract void Initialize();
    }
}
