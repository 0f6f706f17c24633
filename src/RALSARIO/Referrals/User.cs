using System;

namespace RALSARIO.Referrals
{
    /// <summary>
    /// A friend the player referred: who it is (id, name, avatar id, Facebook id), the score the
    /// friend reached (ref_score) and the score up to which the player already took rewards
    /// (taken_score).
    /// </summary>
    [Serializable]
    public class User
    {
        public string id;
        public string name;
        public string aid;
        public string fb;
        public int ref_score;
        public int taken_score;
    }
}
