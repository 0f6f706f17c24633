using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// Analytics handler of the Dorbero back office. Its log switch is the back office SDK's own,
    /// so turning it on or off changes the logging of every back office call.
    /// </summary>
    public class DorberoBackOfficeController : MonoBehaviour, IAnalyticsHandler
    {
        /// <summary>
        /// PlayerPrefs key of the debug screen's log toggle (1 on, 0 off).
        /// </summary>
        const string LOGS_KEY = "DorberoLogs";

        public bool LogEnable {
            get { return BackOffice.LogEnable; }
            set { BackOffice.LogEnable = value; }
        }

        void Awake() {
            MonoSingleton<AnalyticsController>.Instance.AddHandler(this);

            // The toggle's stored choice wins over the start-up setting; without one the SDK keeps
            // the switch it was started with.
            if (PlayerPrefs.HasKey(LOGS_KEY)) {
                LogEnable = PlayerPrefs.GetInt(LOGS_KEY) == 1;
            }
        }
    }
}
