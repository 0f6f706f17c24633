/*
 * Holds IWeightObject items and draws them either by weight or by plain index. WeightedCollection
 * keeps its items in a serialized list, while WeightedList is itself the list. Both cache each
 * item's Weight in a float array that is built on the first draw and reused by later draws.
 * RandFuncs.Sample turns that array into an index, and RndRange picks an index from the count
 * alone. The cache is rebuilt only when it is null or empty, so after items or weights change,
 * RecalculateWeights or UpdateWeights has to run before weighted draws see the change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public struct WeightedObject<T> where T : IWeightObject
{
    public T value;

    public WeightedObject(T item)
    {
        value = item;
    }
}

[Serializable]
public class WeightedCollection<T> where T : IWeightObject
{
    /// <summary>
    /// Not serialized, so it is null after loading and gets rebuilt on the next draw; index i holds
    /// Collection[i].Weight.
    /// </summary>
    [NonSerialized]
    private float[] _weights;

    [SerializeField]
    private List<T> _collection = new List<T>();

    public List<T> Collection { get { return _collection; } protected set { _collection = value; } }

    private void Init()
    {
        RecalculateWeights();
    }

    public void RecalculateWeights()
    {
        _weights = new float[Collection.Count];
        for (int i = 0; i < Collection.Count; i++)
        {
            _weights[i] = Collection[i].Weight;
        }
    }

    public T GetRandomWeightedItem()
    {
        // An empty collection leaves the array at length zero, so it is rebuilt on every call.
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        return Collection[RandFuncs.Sample(_weights)];
    }

    public T GetRandomItem()
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        return Collection[RandFuncs.RndRange(Collection.Count)];
    }

    public T GetRandomWeightedItem(out int index)
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        index = RandFuncs.Sample(_weights);
        return Collection[index];
    }

    public T GetRandomItem(out int index)
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        index = RandFuncs.RndRange(Collection.Count);
        return Collection[index];
    }
}

[Serializable]
public class WeightedList<T> : List<T> where T : IWeightObject
{
    [NonSerialized]
    private float[] _weights;

    public WeightedList()
    { }

    private void Init()
    {
        _weights = new float[Count];
        UpdateWeights();
    }

    /// <summary>
    /// Overwrites the cached weights in place with current values, and does nothing until a draw
    /// has created the array.
    /// </summary>
    public void UpdateWeights()
    {
        if (_weights != null)
        {
            for (int i = 0; i < Count; i++)
            {
                _weights[i] = this[i].Weight;
            }
        }
    }

    public T GetRandomWeightedItem()
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        return this[RandFuncs.Sample(_weights)];
    }

    public T GetRandomItem()
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        return this[RandFuncs.RndRange(Count)];
    }

    public T GetRandomWeightedItem(out int index)
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        index = RandFuncs.Sample(_weights);
        return this[index];
    }

    public T GetRandomItem(out int index)
    {
        if (_weights == null || _weights.Length == 0)
        {
            Init();
        }
        index = RandFuncs.RndRange(Count);
        return this[index];
    }
}
