/*
 * Describes one scan run: its configuration link, start and stop times, state, result count and
 * next scheduled time.
 */
using System;

namespace Daldevel.Server.NetworkDiscovery.Dto
{
    public class ScanDto
    {
        public Guid? ID { get; set; }

        public Guid? ScanConfigurationID { get; set; }

        public DateTime? StartDateTime { get; set; }

        public DateTime? StopDateTime { get; set; }

        public InventoryScanStatus? State { get; set; }

        public int ResultCount { get; set; }

        public DateTime? NextScanDateTime { get; set; }
        
        /// <summary>
        /// Copies each non-null value from source and keeps the current value where source has
        /// null. ScanConfigurationID and ResultCount are never copied. A null source throws
        /// NullReferenceException.
        /// </summary>
        public void SetProvidedValues(ScanDto source)
        {
            ID = source.ID ?? ID;
            StartDateTime = source.StartDateTime ?? StartDateTime;
            StopDateTime = source.StopDateTime ?? StopDateTime;
            State = source.State ?? State;
            NextScanDateTime = source.NextScanDateTime ?? NextScanDateTime;
        }
    }
}
