/*
 * Pairs a tag name with its optional identifier.
 */
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamTag
    {
        public Guid? ID { get; set; }
        public string Name { get; set; }
    }
}
