/*
 * TypeConverter that turns JSON strings into T and T back into JSON through JsonUtility. Any other
 * source or destination type goes to the base TypeConverter. ConvertTo casts value to T, so it
 * expects an instance of T.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using UnityEngine;

public class JsonTypeConverter<T> : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }

        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (value is string)
        {
            return JsonUtility.FromJson<T>((string)value);
        }

        return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return JsonUtility.ToJson((T)value);
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
