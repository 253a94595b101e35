/*
 * Holds one network scan configuration and lets a partial copy be merged into it. It also derives
 * status flags for display. SetValuesFromDto applies updates where null means "no change", and
 * Information reads the merged state to report a scheduled scan that appears overdue.
 */
using System;
using System.Collections.Generic;
using Daldevel.Utils;

namespace Daldevel.Server.NetworkDiscovery.Dto
{
    public class ScanConfigurationDto
    {
        public Guid? ID { get; set; }

        public Guid[] ScanCredentialIDs { get; set; }

        public Guid[] PamCredentialIDs { get; set; }

        public string Label { get; set; }

        public InventoryScanType? ScanType { get; set; }

        public string IPRange { get; set; }

        public string PortRange { get; set; }

        public string[] Domains { get; set; }

        public string[] Container { get; set; }

        public DateTime? StartDateTime { get; set; }

        public RemoteDesktopManager.InventoryScanFrequencyUnits? FrequencyUnit { get; set; }

        public int? FrequencyValue { get; set; }

        public bool? Active { get; set; }

        public bool? InProgress { get; set; }

        public int? ResultCount { get; set; }

        public DateTime? NextScanDateTime { get; set; }

        /// <summary>
        /// Each non-null source value replaces the current one, and a null source value keeps it,
        /// so a partial DTO acts as a patch. Arrays are replaced whole, not combined, and no field
        /// can be cleared back to null this way. A null source throws.
        /// </summary>
        public void SetValuesFromDto(ScanConfigurationDto source)
        {
            ID = source.ID ?? ID;
            Domains = source.Domains ?? Domains;
            Container = source.Container ?? Container;
            ScanCredentialIDs = source.ScanCredentialIDs ?? ScanCredentialIDs;
            PamCredentialIDs = source.PamCredentialIDs ?? PamCredentialIDs;
            Label = source.Label ?? Label;
            ScanType = source.ScanType ?? ScanType;
            IPRange = source.IPRange ?? IPRange;
            PortRange = source.PortRange ?? PortRange;
            StartDateTime = source.StartDateTime ?? StartDateTime;
            FrequencyUnit = source.FrequencyUnit ?? FrequencyUnit;
            FrequencyValue = source.FrequencyValue ?? FrequencyValue;
            Active = source.Active ?? Active;
            InProgress = source.InProgress ?? InProgress;
            ResultCount = source.ResultCount ?? ResultCount;
            NextScanDateTime = source.NextScanDateTime ?? NextScanDateTime;
        }

        /// <summary>
        /// Recomputed on every read and yields null rather than an empty array when no flag
        /// applies.
        /// </summary>
        public ScanInformationType[] Information
        {
            get
            {
                var information = new List<ScanInformationType>();

                AppendScanShouldHaveRan(information);

                return information.IsEmpty() ? null : information.ToArray();
            }
        }

        private void AppendScanShouldHaveRan(List<ScanInformationType> information)
        {
            // The flag needs an active configuration (null counts as inactive), a positive
            // frequency (null counts as 0) and a scheduled next run.
            if (Active.GetValueOrDefault(false))
            {
                if (FrequencyValue.GetValueOrDefault(0) > 0)
                {
                    if (NextScanDateTime.HasValue)
                    {
                        // At 12:00 UTC, a next run of 11:50 is inside the 15-minute grace and adds
                        // nothing, while 11:40 adds ShouldHaveRan. The comparison uses UtcNow, so
                        // NextScanDateTime must hold UTC.
                        if (NextScanDateTime.Value < DateTime.UtcNow.AddMinutes(-15))
                        {
                            information.Add(ScanInformationType.ShouldHaveRan);
                        }
                    }
                }
            }
        }
    }
}
