/*
 * One link of a chain of responsibility: it runs its action when its condition holds, and
 * otherwise hands the request to the next link.
 */
using System;

namespace Match3Engine.Core.EventSystem
{
    public class ResponsibilityHandler
    {
        #region attributes

        protected Func<bool> condition;
        protected Action action;

        protected ResponsibilityHandler next;

        #endregion attributes

        #region constructors

        public ResponsibilityHandler(Func<bool> condition, Action action) : this(condition, action, null)
        { }
        public ResponsibilityHandler(Func<bool> condition, Action action, ResponsibilityHandler next)
        {
            this.condition = condition;
            this.action = action;

            this.next = next;   
        }

        #endregion constructors

        #region properties

        public ResponsibilityHandler Next
        {
            get { return this.next; }
            set { this.next = value; }
        }

        #endregion properties

        #region methods

        public void Handle()
        {
            // A null condition or a null action also passes the request on, so a link ends the
            // chain only when it actually acts. The recursion goes as deep as the number of links
            // visited.
            if (condition != null && condition() && action != null)
                action();
            else if (next != null)
                next.Handle();
        }

        #endregion methods
    }
}
