/*
 * Input target contract: each pointer callback receives an IHandlerVisitor to work with, and swap
 * adds a Side while move adds a Vector3 position.
 */
using Match3Engine;
using UnityEngine;

namespace Core.InputModule.Handlers
{
    public interface IInputHandler
    {
        void OnPointerDown(IHandlerVisitor visitor);
        void OnPointerUp(IHandlerVisitor visitor);
        void OnPointerClick(IHandlerVisitor visitor);
        void OnPointerSwap (IHandlerVisitor visitor, Side swapSide);
        void OnPointerMove (IHandlerVisitor visitor, Vector3 position);
    }
}
