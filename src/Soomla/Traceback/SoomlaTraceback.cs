using UnityEngine;
using System.Collections.Generic;
using Soomla.Traceback.Singletons;

namespace Soomla.Traceback
{
    /// <summary>
    /// The Traceback analytics/health plugin.
    /// </summary>
    public class SoomlaTraceback : CodeGeneratedSingleton
    {
        private const string TAG = "SOOMLA Traceback";
        /// <summary>
        /// This value is written to the Java LogUtils.logDebug flag on every initialise call.
        /// </summary>
        private const bool DEBUG = false;
        
        protected override bool DontDestroySingleton {
            get {
                // Keeps the singleton's GameObject alive across scene loads.
                return true;
            }
        }
        
        protected override void InitAfterRegisteringAsSingleInstance() {
            base.InitAfterRegisteringAsSingleInstance();
        }

        /// <summary>
        /// Initialize the Traceback analytics/health plugin.
        /// </summary>
        /// <param name="appKey">The application key you get from registration: soom.la/supporttb, or use {@link #initializeWithAutoUserId(android.content.Context, boolean, boolean, boolean, boolean, boolean)} to initialize Traceback without a devKey.</param>
        /// <param name="userId">The user's ID.</param>
        public static void Initialize(string appKey, string userId) {
        	// Defaults testMode to false.
        	Initialize(appKey, userId, false);
        }
        
        /// <summary>
        /// Initialize the Traceback analytics/health plugin.
        /// </summary>
        /// <param name="appKey">The application key you get from registration: soom.la/supporttb, or use {@link #initializeWithAutoUserId(android.content.Context, boolean, boolean, boolean, boolean, boolean)} to initialize Traceback without a devKey.</param>
        /// <param name="userId">The user's ID.</param>
        /// <param name="testMode">Should be true if you want to test this feature.</param>
        public static void Initialize(string appKey, string userId, bool testMode) {
            // Creates the C# singleton synchronously before the native SDK is initialised.
            GetSynchronousCodeGeneratedInstance<SoomlaTraceback>();
            
            // The local frame reserves room for 100 JNI local references. PopLocalFrame frees
            // every local reference created since the push; passing IntPtr.Zero returns none to
            // the outer frame. Each push must be matched by a pop.
            AndroidJNI.PushLocalFrame(100);

            using(AndroidJavaClass jniLogUtils = new AndroidJavaClass("com.soomla.traceback.LogUtils"))
            {
            	jniLogUtils.SetStatic<bool>("logDebug", DEBUG);
            }
            
            // The first frame is closed before logging, so the log call runs outside it.
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);

            TracebackUtils.LogDebug(TAG, "SOOMLA/UNITY Initializing Traceback");

            AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) 
            {
	            AndroidJavaClass jniUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	            // The current Unity activity is passed to Java as the Android context.
	            AndroidJavaObject jo = jniUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	            // The argument order and types must match the Java static method, because
	            // CallStatic picks the JNI signature from the runtime argument types.
	            jniTraceback.CallStatic("initialize", jo, appKey, userId, testMode);
			}
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }
        
        /// <summary>
        /// Initialize the Traceback analytics/health plugin.
        /// </summary>
        /// <param name="appKey">The application key you get from registration: soom.la/supporttb, or use {@link #initializeWithAutoUserId(android.content.Context, boolean, boolean, boolean, boolean, boolean)} to initialize Traceback without a devKey.</param>
        public static void InitializeWithAutoUserId(string appKey) {
        	// Defaults testMode to false.
        	InitializeWithAutoUserId(appKey, false);
        }
        
        /// <summary>
        /// Initialize the Traceback analytics/health plugin.
        /// </summary>
        /// <param name="appKey">The application key you get from registration: soom.la/supporttb, or use {@link #initializeWithAutoUserId(android.content.Context, boolean, boolean, boolean, boolean, boolean)} to initialize Traceback without a devKey.</param>
        /// <param name="testMode">Should be true if you want to test this feature.</param>
        public static void InitializeWithAutoUserId(string appKey, bool testMode) {
            GetSynchronousCodeGeneratedInstance<SoomlaTraceback>();
            
            AndroidJNI.PushLocalFrame(100);

            using(AndroidJavaClass jniLogUtils = new AndroidJavaClass("com.soomla.traceback.LogUtils"))
            {
            	jniLogUtils.SetStatic<bool>("logDebug", DEBUG);
            }
            
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);

            TracebackUtils.LogDebug(TAG, "SOOMLA/UNITY Initializing Traceback with auto uid");

            AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) 
            {
	            AndroidJavaClass jniUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	            AndroidJavaObject jo = jniUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	            // The Java side generates the user id in this variant, so none is passed.
	            jniTraceback.CallStatic("initializeWithAutoUserId", jo, appKey, testMode);
			}
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }
        
        /// <summary>
        /// Set the user's cosent for data collection.
        /// </summary>
        /// <param name="userConsent">If true, enables data collection for the specific user. If false, disables data collection.</param>
        public static void SetUserConsent(bool userConsent) {
            AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) 
            {
              	jniTraceback.CallStatic("setUserConsent", userConsent);
			}
			
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }
        
        /// <summary>
        /// Adds tags to a user. Note that a tag can be a single item (i.e {"tag1"}), or a comma
        /// delimited string (i.e {"tag1, tag2"}).
        /// </summary>
        /// <param name="tags">Tags to add.</param>
        public static void AddTags(List<string> tags) {
            AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) 
            {
              	// Tags cross JNI as a single JSON string. A null or empty list sends an empty
              	// string instead of JSON.
              	jniTraceback.CallStatic("addTags", jsonStringFromList(tags));
			}
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }

        /// <summary>
        /// Removes tags from a user. Note that a tag can be a single item (i.e {"tag1"}), or a comma
        /// delimited string (i.e {"tag1, tag2"}).
        /// </summary>
        /// <param name="tags">Tags to remove.</param>
        public static void RemoveTags(List<string> tags) {
            AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) 
            {
              	jniTraceback.CallStatic("removeTags", jsonStringFromList(tags));
			}
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }

        /// <summary>
        /// Call when a user makes a purchase (not IAP-specific).
        /// </summary>
        /// <param name="itemId">The item id to record as purchased</param>
        /// <param name="amount">The amount of the purchase</param>
        /// <param name="currency">The currency of the purchase (i.e. "USD")</param>
        public static void OnInAppPurchaseCompleted(string itemId, double amount, string currency) {
            AndroidJNI.PushLocalFrame(100);
            using (AndroidJavaClass jniTraceback = new AndroidJavaClass("com.soomla.traceback.unity.SoomlaTraceback")) 
            {
              	// amount is passed as a Java double.
              	jniTraceback.CallStatic("onInAppPurchaseCompleted", itemId, amount, currency);
			}
            AndroidJNI.PopLocalFrame(System.IntPtr.Zero);
        }

        private static string jsonStringFromList(List<string> list) {
            // Returns an empty string for null or empty input rather than an empty JSON object.
            if (list == null || list.Count == 0) return string.Empty;
            
            JSONObject json = new JSONObject();
            foreach(string str in list) {
                json.Add(str);
            }
            return json.ToString();
        }
    }
}
