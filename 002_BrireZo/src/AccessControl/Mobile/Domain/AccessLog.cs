/*
 * Plain data record of one access attempt: whether it was granted, the user and badge, the
 * location and reader, and when it happened.
 */
namespace AccessControl.Mobile.Domain
{
    using System;

    public class AccessLog
    {
        public Guid Id { get; set; }

        public bool AccessGranted { get; set; }

        public string UserName { get; set; }

        public string BadgeNumber { get; set; }

        public string LocationName { get; set; }

        public string ReaderName { get; set; }

        public DateTimeOffset DateTime { get; set; }
    }
}
