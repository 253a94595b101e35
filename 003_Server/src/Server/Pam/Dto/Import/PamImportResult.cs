/*
 * Pairs a user ID with the outcome, and any credential data, of one import.
 */
using Daldevel.Server.Managers.Pam;
using Daldevel.Server.Pam.Dto;
using System;

namespace Daldevel.Server.Pam.Dto.Import
{
    public class PamImportResult
    {
        public Guid UserId {get;set;}
        public PamOperationResultData<PamCredential> Result { get; set; }
    }
}
