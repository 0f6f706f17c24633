/*
 * Opening loads the background settings before the base open. If any weighted backgrounds exist,
 * it refreshes their weights and shows one picked at random by weight.
 */
using UnityEngine.UI;

public class UIMatch3BackgroundWindow : UIBaseWindow
{
    private const string CORE_BACKGROUND_SETTINGS_PATH = "Background/CoreBackgroundContainers";

    public Image backGroundImage;

    private CoreBackgroundContainers _bgSettings;

    public override void OpenWindow()
    {
        _bgSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetCoreBackgroundSettings(null, CORE_BACKGROUND_SETTINGS_PATH);

        base.OpenWindow();

        if (_bgSettings.WeightedBackgroundContainers.Count > 0)
        {
            _bgSettings.WeightedBackgroundContainers.UpdateWeights();
            backGroundImage.sprite = _bgSettings.WeightedBackgroundContainers.GetRandomWeightedItem().GetSprite();
        }
    }
}
