/*
 * Serializable BaseData subclass that adds one list of strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CustomData : BaseData
{
    public List<string> s = new List<string>();
}
