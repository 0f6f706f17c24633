/*
 * Hooks for an object to run when it enters and when it leaves an object pool.
 */
using UnityEngine;

public interface IPoolable
{
    void OnPoolEnter();
    void OnPoolExit();
}
