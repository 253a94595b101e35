/*
 * Holds only a fixed GUID identifier for the serial data entry add-on.
 */
using System;

namespace Core.ConnectionTypeDescriptors.AddOns
{
    public class SerialDataEntryAddOn
    {
        public static readonly Guid ADDON_ID = new Guid("7662C0D0-5ABC-444E-B477-E74108758D3F");
    }
}
