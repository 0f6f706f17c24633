/// <summary>
/// Serializable pair of a Match3Type and a string key.
/// </summary>
[System.Serializable]
public struct Match3EventData
{
    public Match3Engine.Match3Type type;
    public string key;
}
