/*
 * Bundles a set of log entries with a count that may be absent.
 */
using System;
using System.Collections.Generic;

namespace Daldevel.Server.Pam.Dto.Log
{
    public class LogsWithCount
    {
        public Nullable<int> Count { get; set; }
        public IEnumerable<LogDto> LogEntries { get; set; }

    }
}
