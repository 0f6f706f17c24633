/*
 * Describes the AdMob integration to the native traceback base class: a lazily built single
 * instance reports its names, version, the iOS and Android library paths it depends on, and empty
 * native class names.
 */
namespace Soomla.Traceback.Integrations {

public class AdMobTracebackIntegration : NativeTracebackIntegration

{

	private const string TAG = "SoomlaTraceback AdMobIntegration";

	
	private static AdMobTracebackIntegration instance;
	
	private AdMobTracebackIntegration() {}
	
	/// <summary>
	/// Built on first access and then reused; the private constructor keeps other code from
	/// creating more instances.
	/// </summary>
	private static AdMobTracebackIntegration Instance {
		get {
			if (instance == null) {
				instance = new AdMobTracebackIntegration();
			}
			
			return instance;
		}
	}

    public override string GetIntegrationName(){
        return "admob";
    }

    public override string GetIntegrationDisplayName(){
        return "AdMob";
    }

    public override string GetIntegrationVersion(){
        return "2.0.2";
    }

    public override string[] GetDependencies(){
        return new string[] {"Plugins/iOS/SoomlaTraceback/libAdMobTracebackIntegration.a", "Plugins/Android/SoomlaTraceback/libs/AdMobTracebackIntegration.jar"};
    }

    public override string GetiOSClassName(){
        return "";
    }

    public override string GetAndroidClassName(){
        return "";
    }
}

}
