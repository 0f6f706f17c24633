/*
 * Two list filters built on IFilter. CastFilter keeps the items that pass a predicate and converts
 * each to another type, while Filter<T> keeps the passing items unchanged. Both append to a result
 * list the caller supplies and never clear it, so several filters can feed one list.
 */
using System;
using System.Collections.Generic;

namespace Match3Engine.Core.Filtering
{
    /// <summary>
    /// Transforms TIn to TOut.
    /// </summary>
    /// <typeparam name="TIn">Incoming Item</typeparam>
    /// <typeparam name="TOut">Resulting Item.</typeparam>
    public class CastFilter<TIn, TOut> : IFilter<TIn, TOut>
    {
        private Predicate<TIn> _filterCondition;

        private Func<TIn, TOut> _filterCaster;

        public CastFilter(Predicate<TIn> condition, Func<TIn, TOut> caster)
        {
            _filterCondition = condition;

            _filterCaster = caster;
        }

        public void Filtrate(ref List<TOut> result, List<TIn> itemlist)
        {
            int n = itemlist.Count;
            for (int i = 0; i < n; i++)
            {
                TIn temp = itemlist[i];

                if (_filterCondition(temp))
                {
                    result.Add(_filterCaster(temp));
                }
            }
        }
    }

    /// <summary>
    /// T -> T
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class Filter<T> : IFilter<T, T>
    {
        private Predicate<T> _filterCondition;

        public Filter(Predicate<T> condition)
        {
            _filterCondition = condition;
        }

        public void Filtrate(ref List<T> result, List<T> itemlist)
        {
            // Count is read once, so passing the same list as both result and itemlist stops at
            // the original items. Example: [1, 2, 3, 4] with an even test appends 2 and 4 to the
            // result.
            int n = itemlist.Count;
            for (int i = 0; i < n; i++)
            {
                T temp = itemlist[i];
                if (_filterCondition(temp))
                {
                    result.Add(temp);
                }
            }
        }
    }
}
