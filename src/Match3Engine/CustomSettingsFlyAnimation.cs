/*
 * Sprite fly animation whose settings asset can be replaced at runtime through SetSettings.
 */
using UnityEngine;

namespace Match3Engine
{
    public class CustomSettingsFlyAnimation : SpriteFlyAnimation
    {
                
        public void SetSettings(FlyAnimationSettings newSettings)
        {
            settings = newSettings;
        }
    }
}
