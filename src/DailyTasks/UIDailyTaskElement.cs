/*
 * Empty component used to find and clone daily task UI elements.
 */
using UnityEngine;

namespace DailyTasks
{
    public class UIDailyTaskElement : MonoBehaviour
    {
    }
}
