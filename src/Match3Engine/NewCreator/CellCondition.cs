/*
 * One comparison rule that tests a cell's field value against the value held in the wrapper;
 * OverlayValuesItem combines several of these.
 */
using System;
using Match3Engine;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [Serializable]
    public struct CellCondition
    {
        public enum Equality
        {
            Equal, NotEqual, More, Less
        }
        public Equality equality;
        [FieldWrapper(typeof(Match3Level.CellData), false)]
        public FieldWrapper field;

        public bool Need(Match3Level.CellData cellData)
        {
            var one = FieldWrapper.EqualValue(field.TargetValue(cellData), field);

            // An equal value settles Equal and NotEqual outright and fails both More and Less. For
            // example, More with equal values returns !one, which is false.
            if (one || equality == Equality.Equal || equality == Equality.NotEqual)
            {
                return (equality == Equality.Equal ? one : !one);
            }

            var two = FieldWrapper.MoreValue(field.TargetValue(cellData), field);

            // Less is the negation of MoreValue; equal values never reach here.
            return (equality == Equality.More ? two : !two);
        }
    }
}
