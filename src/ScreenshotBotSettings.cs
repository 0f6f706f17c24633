/*
 * Asset holding the screenshot bot's level range, match-3 mode and key, output path pattern and
 * random seed.
 */
using Match3Engine;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/ScreenshotBot")]
public class ScreenshotBotSettings : ScriptableObject
{
    [SerializeField]
    private bool isOn;

    public string path;
    public Match3Type match3Type;
    public string match3TypeKey;
    public int minLevel;
    public int maxLevel = 100;
    [Tooltip("-1 is Random")]
    public int randomSeed = -1;

    public bool IsOn => false;
}
