/*
 * Splits players into A/B test groups. Each player gets a bucket from 0 to 99, taken from the
 * server id. Each named scenario maps that bucket to a variant index through a list of thresholds.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ABTestController", menuName = "Settings/ABTestController")]
public class ABTestController : ScriptableObject
{
    public ABTestController()
    {
    }

    public const string NAME = "ABTestController";

    /// <summary>
    /// -1 means "not computed yet". UserId fills this in on first read and reuses it afterwards.
    /// </summary>
    private int m_userId = -1;

    public int UserId { get { 
            if (m_userId == -1) 
            { 
                long serverUid = 0;
                // If the id does not parse, serverUid stays 0, so the player lands in bucket 0.
                // Example: id "12345" gives 12345 % 100 = 45.
                long.TryParse(GameServer.Instance.GetActualId, out serverUid);
                m_userId = (int)(serverUid % 100);
            }
            return m_userId; } }

    [System.Serializable]
    public struct Scenario
    {
        public string ID;
        [Tooltip("-1 - disable\n0-99 - user id")]
        [Range(-1, 99)]
        public int[] varians;

        /// <summary>
        /// Returns the index of the first threshold at or above value, so thresholds should ascend.
        /// Example: [49, 99] gives variant 0 for bucket 45 and variant 1 for bucket 70. If no
        /// threshold matches, it falls back to 0.
        /// </summary>
        public int GetVariant(int value)
        {
            for (int n = 0; n < varians.Length; n++)
            {
                if (value <= varians[n])
                    return n;
            }
            return 0;

        }
    }
   public List<Scenario> scenarios;

    public int GetVariant(string scenarioID)
    {
        int id = scenarios.FindIndex(x => string.Equals(x.ID, scenarioID));
        // An unknown scenario id gives variant 0, the same result as the default group.
        if (id == -1)
            return 0;
        return scenarios[id].GetVariant(UserId);
        
    }
}
