/*
 * Typed key/value parameters for events. CustomParamsSessionData is a list of CustomSessionParam
 * written as flat JSON pairs, one under each param's own key. SessionParam carries two JSON field
 * names fixed at construction plus a key and a value set later, which is how
 * AdditionalParamsSessionData writes it. SParam holds one int, float or string and renders it as a
 * JSON literal.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Backoffice.SessionData
{
    [Serializable]
    [CustomSerializable]
    public class CustomParamsSessionData : List<CustomSessionParam>
    {
        /// <summary>
        /// Returns the first param with that key, or null.
        /// </summary>
        public CustomSessionParam this[string key]
        {
            get { return Find(x => x.Key == key); }
        }

        /// <summary>
        /// Hides the list's positional indexer: the int is an id, so customParams[3] finds the
        /// param with id 3, not the fourth item.
        /// </summary>
        public new CustomSessionParam this[int id]
        {
            get { return Find(x => x.id == id); }
        }

        /// <summary>
        /// Every Add appends a new param even if the id or key is already present; the lookups then
        /// return the first match.
        /// </summary>
        public void Add(int id, string key, int value)
        {
            CustomSessionParam param = new CustomSessionParam(id, key);
            param.Set(value);
            Add(param);
        }

        public void Add(int id, string key, float value)
        {
            CustomSessionParam param = new CustomSessionParam(id, key);
            param.Set(value);
            Add(param);
        }

        public void Add(int id, string key, string value)
        {
            CustomSessionParam param = new CustomSessionParam(id, key);
            param.Set(value);
            Add(param);
        }

        /// <summary>
        /// Writes each pair as "key":value, with string values already quoted by SParam.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var item in this)
            {
                builder.AppendFormat("\"{0}\":{1},", item.Key, item.Value);
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// The constructor sets only the two JSON names; paramKey stays null and paramValue a default
    /// SParam until Set(key, value) runs, so an unset slot writes
    /// "resource1_id":"","resource_amount_1":0,.
    /// </summary>
    public class SessionParam
    {
        public int id;
        string paramKeyId;
        string paramKey;
        string paramValueId;
        SParam paramValue;

        public SessionParam(int attribute_id, string attribute_name, string attribute_value)
        {
            this.id = attribute_id;
            this.paramKeyId = attribute_name;
            this.paramValueId = attribute_value;
        }

        public string ParamKeyId
        {
            get { return paramKeyId; }
        }

        public string ParamKey
        {
            get { return paramKey; }
        }

        public string ParamValueId
        {
            get { return paramValueId; }
        }

        public SParam ParamValue
        {
            get { return paramValue; }
        }

        public void Set(string key, int value)
        {
            paramKey = key;
            paramValue = new SParam(value);
        }

        public void Set(string key, float value)
        {
            paramKey = key;
            paramValue = new SParam(value);
        }

        public void Set(string key, string value)
        {
            paramKey = key;
            paramValue = new SParam(value);
        }

        /// <summary>
        /// These overloads replace only the value and keep the key.
        /// </summary>
        public void Set(int value)
        {
            paramValue = new SParam(value);
        }

        public void Set(float value)
        {
            paramValue = new SParam(value);
        }

        public void Set(string value)
        {
            paramValue = new SParam(value);
        }
    }

    /// <summary>
    /// Starts at value 0, so a param that is never set writes as 0.
    /// </summary>
    public class CustomSessionParam
    {
        public int id;
        string key;
        SParam value;

        public CustomSessionParam(int id, string key)
        {
            this.id = id;
            this.key = key;
            value = new SParam(0);
        }

        public string Key
        {
            get => key;
        }

        public SParam Value
        {
            get { return value; }
        }

        public void Set(int value)
        {
            this.value = new SParam(value);
        }

        public void Set(float value)
        {
            this.value = new SParam(value);
        }

        public void Set(string value)
        {
            this.value = new SParam(value);
        }
    }
    /// <summary>
    /// Only the field matching type is meaningful, and the other two hold zero or empty; a default
    /// SParam has type int and writes 0.
    /// </summary>
    public struct SParam
    {
        int intValue;
        float floatValue;
        string stringValue;
        ValueType type;
        enum ValueType
        {
            @int,
            @string,
            @float,
        }

        public SParam(int value)
        {
            intValue = value;
            floatValue = 0;
            stringValue = String.Empty;
            type = ValueType.@int;
        }

        public SParam(float value)
        {
            floatValue = value;
            intValue = 0;
            stringValue = String.Empty;
            type = ValueType.@float;
        }

        public SParam(string value)
        {
            stringValue = value;
            intValue = 0;
            floatValue = 0;
            type = ValueType.@string;
        }

        public override string ToString()
        {
            switch (type)
            {
                case ValueType.@int:
                    return intValue.ToString();
                case ValueType.@string:
                    // The quotes make the value a JSON string, and a null string gives "".
                    return $"\"{stringValue}\"";
                case ValueType.@float:
                    // Uses the invariant culture, so the decimal separator is always a point.
                    return floatValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }
    }
}
