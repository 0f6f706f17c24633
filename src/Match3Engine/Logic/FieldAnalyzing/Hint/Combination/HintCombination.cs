/*
 * Groups several hint markers under one priority and answers for them as a whole. Match is true as
 * soon as any marker matches, and GetHint returns the first non-null hint in the order the markers
 * were added. The constructor is protected, so subclasses fill the list from their own
 * constructors.
 */
using Match3Engine.Logic.FieldAnalyzing.Common;
using System.Collections.Generic;

namespace Match3Engine.Logic.FieldAnalyzing.Hint.Combination
{
    public class HintCombination : IHintMarker
    {
        #region Properties
        public int Priority { get; private set; }
        #endregion

        #region Fields
        private List<IHintMarker> _markerlist;
        #endregion

        #region HintCombination methods
        protected HintCombination(int priority)
        {
            Priority = priority;
            _markerlist = new List<IHintMarker>();
        }


        public void AddMarker(IHintMarker marker)
        {
            _markerlist.Add(marker);
        }


        public void RemoveMarker(IHintMarker marker)
        {
            _markerlist.Remove(marker);
        }


        public bool Match(int x, int y, FieldAssistant fieldAssistant)
        {
            bool result = false;
            // The loop body is empty: the iterator clause calls Match and advances i, and the
            // condition stops at the first true or at the end. With no markers, result stays
            // false.
            for (int i = 0; i < _markerlist.Count && false == result; result = _markerlist[i].Match(x, y, fieldAssistant), i++) { }


            return result;
        }


        public Hint GetHint(int x, int y, FieldAssistant fieldAssistant)
        {
            Hint hint = null;
            bool find = false;
            for (int i = 0; i < _markerlist.Count && false == find; i++)
            {
                hint = _markerlist[i].GetHint(x, y, fieldAssistant);
                find = null != hint;
            }
            return hint;
        }
        #endregion
    }
}
