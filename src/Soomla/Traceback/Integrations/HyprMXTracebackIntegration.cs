/*
 * Describes a HyprMX integration for the native traceback system by overriding metadata methods
 * that return its identifier, display name, version string and native library paths. The
 * constructor is private, so the class itself creates its one instance through a lazily built
 * static property.
 */
using Soomla;
using UnityEngine;

namespace Soomla.Traceback.Integrations
{
    public class HyprMXTracebackIntegration : NativeTracebackIntegration
    {
        private const string TAG = "SoomlaTraceback HyprMXIntegration";
        
        private static HyprMXTracebackIntegration instance = null;		// singleton member
        
        /// <summary>
        /// Private Constructor.
        /// </summary>
        private HyprMXTracebackIntegration() 
        {
        }
        
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static HyprMXTracebackIntegration Instance 
        {
            get {
                // The object is created on the first read, and every later read returns that same
                // instance.
                if (instance == null) {
                    instance = new HyprMXTracebackIntegration();
                }
                
                return instance;
            }
        }
        public override string GetIntegrationName() {
            return "hyprmx";
        }

        public override string GetIntegrationDisplayName() {
            return "HyprMX";
        }

        public override string GetIntegrationVersion() {
            return "1.1.0";
        }

        /// <summary>
        /// Returns two paths, the iOS static library first and then the Android jar.
        /// </summary>
        public override string[] GetDependencies() {
            return new string[] {"Plugins/iOS/SoomlaTraceback/libHyprMXTracebackIntegration.a", "Plugins/Android/SoomlaTraceback/libs/HyprMXTracebackIntegration.jar"};
        }

        public override string GetiOSClassName() {
            return "";
        }

        public override string GetAndroidClassName() {
			return "";
        }
    }
}
