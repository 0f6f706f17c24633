/*
 * Describes the UnityAds integration to the traceback native layer by overriding
 * NativeTracebackIntegration to give its name, display name, version and the native library files
 * it needs. One instance is created lazily and held privately.
 */
namespace Soomla.Traceback.Integrations {
    public class UnityAdsTracebackIntegration : NativeTracebackIntegration {
        private const string TAG = "SoomlaTraceback UnityAdsIntegration";
        private static UnityAdsTracebackIntegration instance = null;

        private UnityAdsTracebackIntegration() { }

        /// <summary>
        /// Creates the instance on first read and reuses it afterwards; the private constructor
        /// keeps other code from making more.
        /// </summary>
        private static UnityAdsTracebackIntegration Instance {
            get {
                if(instance == null) {
                    instance = new UnityAdsTracebackIntegration();
                }
                
                return instance;
            }
        }

        /// <summary>
        /// Lowercase identifier, kept separate from the display name.
        /// </summary>
        override public string GetIntegrationName () {
            return "unityads";
        }

        override public string GetIntegrationDisplayName () {
            return "UnityAds";
        }

        override public string GetIntegrationVersion () {
            return "3.0.0";
        }

        /// <summary>
        /// Builds a new array on each call, with one library path for iOS and one for Android.
        /// </summary>
        override public string[] GetDependencies() {
            return new string [] {
                "Plugins/iOS/SoomlaTraceback/libUnityAdsTracebackIntegration.a",
                "Plugins/Android/SoomlaTraceback/libs/UnityAdsTracebackIntegration.jar"
            };
        }

        override public string GetiOSClassName () {
            return "";
        }

        override public string GetAndroidClassName() {
            return "";
        }
    }
}
