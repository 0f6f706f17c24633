/*
 * Parent object that is notified through OnChildClick when a child is clicked.
 */
using Match3Engine;
using UnityEngine;

public interface IParentHandle
{
    void OnChildClick();
}
