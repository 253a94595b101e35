/*
 * Carries a domain's optional identifier and its name as plain data.
 */
using System;

namespace Daldevel.Server.NetworkDiscovery.Dto
{
    public class ADDomainDto
    {
        public Guid? ID { get; set; }

        public string Name { get; set; }
    }
}
