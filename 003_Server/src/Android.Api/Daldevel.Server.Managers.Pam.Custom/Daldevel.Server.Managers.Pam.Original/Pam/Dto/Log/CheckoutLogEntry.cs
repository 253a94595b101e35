/*
 * Value type holding only an optional identifier for a checkout log record.
 */
using System;

namespace Daldevel.Server.Pam.Dto.Log
{
    public struct CheckoutLogEntry
    {
        public Guid? ID;
    }
}
