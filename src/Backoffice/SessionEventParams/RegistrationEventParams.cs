/*
 * Carries a registration timestamp held as a long and the main level, under the REGISTRATION event
 * name.
 */
using System;

namespace Backoffice.SessionEventParams
{
    [Serializable]
    public class RegistrationEventParams : EventParams
    {
        public long registration_date;
        public int main_level;

        public RegistrationEventParams()
        {
            event_name = "REGISTRATION";
        }
    }
}
