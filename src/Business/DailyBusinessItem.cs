/*
 * Base for businesses that can be used up to maxCount times per day. Ready resets Counter when the
 * day changes, and subclasses raise Counter after each use.
 */
namespace Business
{
    public abstract class DailyBusinessItem : BusinessItem
    {
        public int maxCount;

        public int Day { get; set; }
        public int Counter { get; set; }

        public override bool Ready()
        {
            // Only the day of the month in local time is compared, so 5 March followed directly by
            // 5 April keeps the old Counter.
            if (System.DateTime.Now.Day != Day)
            {
                Day = System.DateTime.Now.Day;
                Counter = 0;
            }

            if (Counter < maxCount)
            {
                return true;
            }

            return false;
        }

        public override void Action()
        {
            base.Action();
        }

        public override void CloudAction()
        {
            base.CloudAction();
        }
    }
}
