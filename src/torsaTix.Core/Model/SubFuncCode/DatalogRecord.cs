/*
 * Log record whose type number and timestamp are turned into display text by two read-only
 * properties.
 */
using System;

namespace torsaTix.Model.SubFuncCode
{
    /// <summary>One record of a log file as the instrument holds it.</summary>
    public class DatalogRecord
    {
        private static readonly string[] TypeNames = { "Event", "Measurement", "Calibration", "Alarm" };

        public uint No;
        public ushort LogRecordType;
        public DateTime DataTime;
        public string LogFactoryContent;

        /// <summary>
        /// Types 0 to 3 give names; a value such as 7 falls outside the table and shows as "7".
        /// </summary>
        public string LogRecordTypeString => LogRecordType < TypeNames.Length ? TypeNames[LogRecordType] : LogRecordType.ToString();

        public string DataTimeString => DataTime.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
