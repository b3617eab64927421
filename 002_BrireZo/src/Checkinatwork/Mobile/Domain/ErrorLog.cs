/*
 * Holds one error entry as plain get/set properties, tied to a registration id, with its time,
 * code, message and exception text.
 */
using System;

namespace Checkinatwork.Mobile.Domain
{
    public class ErrorLog
    {
        public Guid Id { get; set; }
        public Guid RegistrationId { get; set; }
        public DateTime TimeStamp { get; set; }
        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
        public string ErrorException { get; set; }
        public string InnerException { get; set; }
        public string StackTrace { get; set; }


    }
}
