/*
 * Attribute that stores the group name given to its constructor. The nested GroupConstants class
 * offers four fixed names for the timed and daily, currency and action business groups.
 */
using System;

namespace Business
{
    public class BusinessNodeGroupAttribute : Attribute
    {
        public string groupName;

        public BusinessNodeGroupAttribute(string name)
        {
            groupName = name;
        }

        public class GroupConstants
        {
            public const string TIMED_CURRECY = "TimedCurrecny";
            public const string TIMED_ACTION = "TimedAction";
            public const string DAILY_CURRENCY = "DailyCurrency";
            public const string DAILY_ACTION = "DailyAction";
        }
    }
}
