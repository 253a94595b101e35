/*
 * Holds one directory user's identity and naming fields as plain data with no behavior; every
 * field is nullable or a string, so any of them may be unset.
 */
using System;

namespace Daldevel.Server.NetworkDiscovery.Dto
{
    public class ADUserDto
    {
        public Guid? ID { get; set; }
        public Guid? ADDomainID { get; set; }
        public string Container { get; set; }
        public bool? AlreadyCreated { get; set; }
        public string Domain { get; set; }
        public string DomainNetBiosName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NetBiosName { get; set; }
        public string SamAccountName { get; set; }
        public string UserPrincipalName { get; set; }
        public bool? isManaged { get; set; }
    }
}
