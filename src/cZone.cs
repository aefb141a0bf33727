/*
 * Holds one zone's values as plain mutable state: setpoint, actual value, control degree,
 * current-sensor value, an exponent, a status code and two limit-alarm flags. Each property reads
 * or writes its backing field directly, with no range check, conversion or notification.
 */
namespace QuaveFen
{
    public class cZone
    {
        /// <summary>
        /// All six short fields start at zero and accept -32768 to 32767; nothing here ties
        /// Exponent to the other values.
        /// </summary>
        private short exponent, sollWert1, istWert, stellGrad, statusAlarm, stromIstwert;
        /// <summary>
        /// Both alarm flags start false and change independently of Status_Alarm.
        /// </summary>
        private bool alarm1, alarm2;

        /// <summary>
        /// Sollwert
        /// </summary>
        public short SollWert1
        {
            get { return (sollWert1); }
            // Any value is stored as given, so a later get returns it unchanged.
            set { sollWert1 = value; }
        }

        /// <summary>
        /// Exponent
        /// </summary>
        public short Exponent
        {
            get { return (exponent); }
            set { exponent = value; }
        }

        /// <summary>
        /// Istwert
        /// </summary>
        public short IstWert
        {
            get { return (istWert); }
            set { istWert = value; }
        }

        /// <summary>
        /// Stellgrad
        /// </summary>
        public short StellGrad
        {
            get { return (stellGrad); }
            set { stellGrad = value; }
        }

        /// <summary>
        /// Reglerstatus bzw. der Grund des eingetretenen Alarms
        /// </summary>
        public short Status_Alarm
        {
            get { return (statusAlarm); }
            set { statusAlarm = value; }
        }

        /// <summary>
        /// Istwert des Stromfühlers
        /// </summary>
        public short StromIstwert
        {
            get { return (stromIstwert); }
            set { stromIstwert = value; }
        }

        /// <summary>
        /// Grenzwert1-Alarm_Signal
        /// </summary>
        public bool Alarm_1
        {
            get { return (alarm1); }
            set { alarm1 = value; }
        }

        /// <summary>
        /// Grenzwert2-Alarm_Signal
        /// </summary>
        public bool Alarm_2
        {
            get { return (alarm2); }
            set { alarm2 = value; }
        }
    }
}
