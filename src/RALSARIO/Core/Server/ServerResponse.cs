using System;

namespace RALSARIO.Core.Server
{
    /// <summary>
    /// A reply of the referral server in the usual envelope: a status string ("ok" on success) and
    /// the data of type T.
    /// </summary>
    [Serializable]
    public class ServerResponse<T>
    {
        public string status;
        public T data;

        public bool IsStatusOK
        {
            get { return "ok".Equals(status); }
        }
    }
}
