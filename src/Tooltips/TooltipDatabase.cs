/*
 * Asset holding the list of tooltip nodes, hidden from the default inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tooltips
{
    [CreateAssetMenu(menuName = "Tooltips/TooltipDatabase")]
    public class TooltipDatabase : ScriptableObject
    {
        [HideInInspector]
        public List<TooltipData> tooltips = new List<TooltipData>();
    }
}
