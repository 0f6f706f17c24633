/*
 * Base for actions that act on one cell. SetTarget stores the level data and coordinates that
 * DoAction reads, so it must run before DoAction.
 */
namespace Match3Engine.NewCreator
{
    public abstract class CellAction: BaseAction, ICellAction
    {
        protected Match3Level.LevelData _levelData;

        protected int _x;

        protected int _y;

        public void SetTarget(Match3Level.LevelData levelData, int x, int y)
        {
            _levelData = levelData;
            _x = x;
            _y = y;
        }
    }
}
