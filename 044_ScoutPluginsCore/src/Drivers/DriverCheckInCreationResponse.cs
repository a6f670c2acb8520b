/*
 * Result of saving a driver check-in: a success flag, error text and an optional creation time.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverCheckInCreationResponse
    {
        public bool IsSuccess { get; set; }

        public string ErrorText { get; set; }

        public DateTime? CreationDateTime { get; set; }
    }
}
