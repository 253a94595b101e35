/*
 * Builds a compact view of a provider whose shape depends on its credential type.
 * ToPamProviderSummary picks the class: LocalUser adds the IP address, DomainUser adds the domain
 * names, and any other or missing type gets the base summary. The base constructor is protected,
 * so outside code goes through the factory or a subclass constructor.
 */
using Daldevel.Server.Managers.Pam.Enums;
using System;
using System.Collections.Generic;

namespace Daldevel.Server.Pam.Dto
{
    public class PamProviderSummary
    {
        public static PamProviderSummary ToPamProviderSummary(PamProvider provider)
        {
            // A missing type is handled before Value is read, because reading Value on an unset
            // nullable throws.
            if(provider.CredentialType.HasValue == false)
            {
                return new PamProviderSummary(provider);
            }
            switch(provider.CredentialType.Value)
            {
                case CredentialType.LocalUser:
                    return new PamProviderLocalSummary(provider);
                case CredentialType.DomainUser:
                    return new PamProviderDomainSummary(provider);
                default:
                    return new PamProviderSummary(provider);
            }
        }

        public Guid? ID { get; set; }
        public string Label { get; set; }
        public CredentialType Type { get; set; }

        protected PamProviderSummary(PamProvider provider)
        {
            this.ID = provider.ID;
            this.Label = provider.Label;
            // An unset type becomes the enum's zero value here.
            this.Type = provider.CredentialType.GetValueOrDefault();
        }

    }

    public class PamProviderDomainSummary : PamProviderSummary
    {
        public IEnumerable<string> DomainName { get; set; }
        public PamProviderDomainSummary(PamProvider provider) : base(provider)
        {
            this.DomainName = provider.DomainName;
        }
    }

    public class PamProviderLocalSummary : PamProviderSummary
    {
        public string IPAddress { get; set; }

        public PamProviderLocalSummary(PamProvider provider): base(provider)
        {
            this.IPAddress = provider.IPAddress;
        }

    }

}
