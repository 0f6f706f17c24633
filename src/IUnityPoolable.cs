/*
 * Poolable with a settable DespawnAction; the gameObject member matches Component's property, so
 * MonoBehaviours satisfy it.
 */
using System;
using UnityEngine;

public interface IUnityPoolable : IPoolable
{
   Action DespawnAction { get; set; }
   
   GameObject gameObject { get; }
}
