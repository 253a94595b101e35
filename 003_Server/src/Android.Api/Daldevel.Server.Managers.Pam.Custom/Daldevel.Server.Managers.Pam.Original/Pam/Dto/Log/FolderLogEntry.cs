/*
 * Value type pairing an optional identifier with a name, both public fields.
 */
using System;

namespace Daldevel.Server.Pam.Dto.Log
{
    public struct FolderLogEntry
    {
        public Guid? ID;

        public string Name;
    }
}
