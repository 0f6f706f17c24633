using System.Collections.Generic;

namespace BackOfficeSDK
{
    /// <summary>
    /// The named parameters of one custom analytics event for the back office: typed values put
    /// under their keys, a later put under the same key replacing the earlier one.
    /// </summary>
    public class CustomParams
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// What was put, for the back office sender that writes the event.
        /// </summary>
        public IDictionary<string, object> Values
        {
            get { return _values; }
        }

        public void PutInt(string key, int value)
        {
            _values[key] = value;
        }

        public void PutLong(string key, long value)
        {
            _values[key] = value;
        }

        public void PutDouble(string key, double value)
        {
            _values[key] = value;
        }

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }
    }
}
