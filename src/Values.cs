/*
 * Key-value constant holders for int, string and float values. Each starts with the key "none" and
 * a value of -1, or "none" for strings, until it is set.
 */
using UnityEngine;

public class GenericConstant<T>
{
    public string key;
    public T value;
}

[System.Serializable]
public class IntConstant : GenericConstant<int>
{
    public IntConstant()
    {
        key = "none";
        value = -1;
    }
}

[System.Serializable]
public class StringConstant : GenericConstant<string>
{
    public StringConstant()
    {
        key = "none";
        value = "none";
    }
}

[System.Serializable]
public class FloatConstant : GenericConstant<float>
{
    public FloatConstant()
    {
        key = "none";
        value = -1f;
    }
}
