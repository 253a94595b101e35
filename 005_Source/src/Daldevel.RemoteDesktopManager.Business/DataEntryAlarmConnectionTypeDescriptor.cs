using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Alarm data entries: the alarm codes of the employees, kept as XML in the data of the entry kind.
    /// </summary>
    public class DataEntryAlarmConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Alarm;

        public override string Name => "Alarm";

        /// <summary>
        /// The alarm codes of the entry kind; null when it has none.
        /// </summary>
        public static AlarmValue[] GetDataEntryAlarmValues(DataEntryConnectionTypeInfo dataEntryType)
        {
            return string.IsNullOrEmpty(dataEntryType?.Data) ? null : SerializationManager.LoadObjectFromString<AlarmValue[]>(dataEntryType.Data);
        }

        /// <summary>
        /// The alarm code of an employee.
        /// </summary>
        public class AlarmValue
        {
            public string AlarmCode { get; set; }

            public string Employee { get; set; }

            public string EmployeeCode { get; set; }
        }
    }
}
