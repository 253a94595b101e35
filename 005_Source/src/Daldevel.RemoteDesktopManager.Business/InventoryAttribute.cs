using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How a property of the inventory is shown in the inventory report: hidden, with a suffix, as the name of an
    /// enum value, or formatted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InventoryAttribute : Attribute
    {
        public bool Hide { get; set; }

        public string Sufix { get; set; }

        public Type EnumType { get; set; }

        public InventoryAttributeFormat Format { get; set; }
    }
}
