// Stand-in for the devtodev analytics SDK (namespace DevToDev): the static Analytics class and
// CustomEventParams. Events are accepted and dropped; the game's own DevToDev files stay.
using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, int value) { values[key] = value; }
        public void AddParam(string key, long value) { values[key] = value; }
        public void AddParam(string key, double value) { values[key] = value; }
        public void AddParam(string key, string value) { values[key] = value; }
    }

    public static class Analytics
    {
        public static string UserId { get; set; }

        public static void StartSession() { }

        public static void CustomEvent(string eventName) { }

        public static void CustomEvent(string eventName, CustomEventParams eventParams) { }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode) { }
    }
}
