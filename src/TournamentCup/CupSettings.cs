/*
 * Editor-created asset listing the cup definitions. MAX_RANK caps ranks at 3, the same value
 * CupController uses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TournamentCup
{
    [CreateAssetMenu(fileName = CupSettings.NAME, menuName = "Settings/TournamentCups/CupSettings")]
    public class CupSettings : ScriptableObject
    {
        public const string NAME = "CupSettings";
        public const int MAX_RANK = 3;
        public List<CupItem> items;
    }
}
