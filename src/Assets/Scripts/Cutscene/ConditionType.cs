/*
 * Lists the kinds of condition a cutscene can check, with None as the zero default.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public enum ConditionType
    {
        None = 0,
        TimeOfDay = 1,
        AbsenceTime = 2,
        WinningStreak = 3,
        LosingStreak = 4
    }
}
