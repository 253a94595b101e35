/*
 * Implements IReportService with two lookups that both return null for any report ID. Callers of
 * this class get no CSS and no report descriptor, so they must handle null.
 */
using System;

using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business;

using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ReportService : IReportService
    {
        public string ServiceName => k.a(11081);

        public string GetOptionReportCSS(Guid reportID)
        {
            return null;
        }

        public ReportDescriptor GetReportDescriptor(Guid reportID)
        {
            return null;
        }
    }
}
