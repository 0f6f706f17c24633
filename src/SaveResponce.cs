using System;

/// <summary>
/// Server reply to a save. The stored user state and its flags arrive under data.
/// </summary>
[Serializable]
public class SaveResponce : BaseServerResponce
{
    public SaveResponceData data;

    [Serializable]
    public class SaveResponceData
    {
        public SaveUserData state;

        public string date;

        public string ts;

        public bool debug;

        public bool qa;

        public bool uls;
    }
}
