/*
 * Holds one scan credential: optional links, a label, a priority, the authentication types, and
 * the domain, user name and password.
 */
using System;

namespace Daldevel.Server.NetworkDiscovery.Dto
{
    public class ScanCredentialDto
    {
        public Guid? ID { get; set; }

        public Guid? PamCredentialID { get; set; }

        public string Label { get; set; }

        public int? PriorityLevel { get; set; }

        public InventoryAuthenticationType[] AuthenticationTypes { get; set; }

        public string Domain { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Copies each non-null property of dto over this one, so null means keep the current
        /// value. An empty string or an empty array still overwrites. A null dto throws
        /// NullReferenceException.
        /// </summary>
        public void SetValues(ScanCredentialDto dto)
        {
            ID = dto.ID ?? ID;
            PamCredentialID = dto.PamCredentialID ?? PamCredentialID;
            Label = dto.Label ?? Label;
            PriorityLevel = dto.PriorityLevel ?? PriorityLevel;
            AuthenticationTypes = dto.AuthenticationTypes ?? AuthenticationTypes;
            Domain = dto.Domain ?? Domain;
            Username = dto.Username ?? Username;
            Password = dto.Password ?? Password;
        }
    }
}
