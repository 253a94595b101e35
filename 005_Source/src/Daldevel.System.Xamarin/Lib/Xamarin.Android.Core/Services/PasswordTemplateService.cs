/*
 * Reports password template access flags by reading PasswordTemplateManager on every call, without
 * caching; ServiceName is a fixed AddOnConstants value.
 */
using RemoteDesktopManager.AddOn.Common;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PasswordTemplateService : IPasswordTemplateService
    {
        public bool HasAccess => PasswordTemplateManager.HasAccess;

        public bool HasLocalAccess => PasswordTemplateManager.HasLocalAccess;

        public bool HasSharedAccess => PasswordTemplateManager.HasSharedAccess;

        public string ServiceName => AddOnConstants.ServiceNamePasswordTemplateService;
    }
}
