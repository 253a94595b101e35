/*
 * Gives the options for an import: the target user and folder, an optional provider, and two
 * password-reset flags.
 */
using System;

namespace Daldevel.Server.Pam.Dto
{
    public class PamImportInfo
    {
        public Guid UserId { get; set; }
        public Guid? ProviderId { get; set; }
        public Guid FolderId { get; set; }
        public bool ResetPassword { get; set; }
        public bool AutoResetPasswordOnCheckin { get; set; }

    }
}
