using System;

namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Notification payload. Coordinates are nullable so that a message without a position can
    /// still be shown.
    /// </summary>
    public class PushMessage
    {
        public Guid Id { get; set; }
        public string Message { get; set; }
        public string ResourceName { get; set; }
        public Guid ResourceId { get; set; }
        public string AlertName { get; set; }
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public bool Read { get; set; }
        public DateTimeOffset DateTimeOffsetLocal { get; set; }
    }

    public class PushMessageRead
    {
        public Guid Id { get; set; }
    }
}
