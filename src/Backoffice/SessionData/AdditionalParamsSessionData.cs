/*
 * A list of SessionParam that writes itself as flat JSON pairs for SerializeHelper: for each item,
 * a quoted key under ParamKeyId, then its value under ParamValueId, each ending in a comma.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Backoffice.SessionData
{
    [Serializable]
    [CustomSerializable]
    public class AdditionalParamsSessionData : List<SessionParam>
    {
        /// <summary>
        /// Matches by the param's id, not by position, and returns null when no id matches.
        /// </summary>
        public new SessionParam this[int i]
        {
            get { return Find(x => x.id == i); }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var item in this)
            {
                builder.AppendFormat("\"{0}\":\"{1}\",", item.ParamKeyId, item.ParamKey);
                builder.AppendFormat("\"{0}\":{1},", item.ParamValueId, item.ParamValue);
            }

            return builder.ToString();
        }
    }
}
