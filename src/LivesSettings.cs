/*
 * Asset, created from an editor menu entry, that holds a single icon sprite.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Lives/Create settings")]
public class LivesSettings : ScriptableObject
{
    public Sprite icon;
}
