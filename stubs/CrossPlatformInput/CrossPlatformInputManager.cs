// Stand-in for Unity Standard Assets' CrossPlatformInputManager (namespace
// UnityStandardAssets.CrossPlatformInput; the game's own InputAxisScrollbar and MobileControlRig stay):
// it keeps the virtual axis values the on-screen controls set.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }
    }
}
