/// <summary>
/// Which sprite a dialogue character shows: its default, the default sprite set, or its back.
/// </summary>
public enum DialogueGameObjectSpriteType
{
    Default,
    DefaultSprite,
    BackSprite
}
