using System;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes the data entries of a data entry add-on: the add-on ID is the sub type.
    /// </summary>
    public class DataEntryAddOnConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public DataEntryAddOnConnectionTypeDescriptor(IDataEntryAddOn dataEntryAddOn)
        {
            if (dataEntryAddOn == null)
            {
                throw new ArgumentNullException(nameof(dataEntryAddOn));
            }

            DataEntryAddOn = dataEntryAddOn;
        }

        public IDataEntryAddOn DataEntryAddOn { get; private set; }

        /// <summary>True for an add-on loaded from a file, false for an add-on built in the application.</summary>
        public bool IsAddOn { get; set; }

        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.AddOn;
        public override string SubType => DataEntryAddOn.AddOnID.ToString();
        public override string Name => DataEntryAddOn.Name;
    }
}
