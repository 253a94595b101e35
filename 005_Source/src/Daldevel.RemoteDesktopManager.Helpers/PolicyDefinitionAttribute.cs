using System;

namespace Daldevel.RemoteDesktopManager.Helpers
{
    /// <summary>
    /// Describes a policy of <see cref="Business.PolicyInformation"/> for the diagnostic report.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PolicyDefinitionAttribute : Attribute
    {
        public PolicyDefinitionAttribute(string description)
        {
            this.Description = description;
        }

        public string Description { get; }
    }
}
