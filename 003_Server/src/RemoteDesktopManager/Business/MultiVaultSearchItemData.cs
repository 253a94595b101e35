using System;
using Daldevel.RemoteDesktopManager.Enums;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One criterion of a search over the vaults: what is searched, the text and how it matches, or a date range.
    /// </summary>
    public class MultiVaultSearchItemData
    {
        public DateTime BeginDate { get; set; }

        public DateTime EndDate { get; set; }

        public SearchItemText ExpressionOption { get; set; }

        public SearchItemType SearchItemType { get; set; }

        public string Value { get; set; }
    }
}
