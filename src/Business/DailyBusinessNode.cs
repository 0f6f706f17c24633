/*
 * Base for daily nodes, adding the maxCount that subclasses pass to Init.
 */
namespace Business
{
    public abstract class DailyBusinessNode : BusinessNode
    {
        public int maxCount;

    }
}
