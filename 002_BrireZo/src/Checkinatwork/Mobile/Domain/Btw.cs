/*
 * Data shape for one BTW entry. NoBTW is one shared placeholder instance with an empty Id and
 * number 0, so any change to it is seen everywhere.
 */
using System;

namespace Checkinatwork.Mobile.Domain
{
    public class BTW
    {
        public Guid? Id { get; set; }

        public long Number { get; set; }

        public string Name { get; set; }

        public string FormattedBtwNumber { get; set; }

        public Country Country { get; set; }

        public string CountryCode { get; set; }

        public static BTW NoBTW = new BTW { Id = Guid.Empty, Name = "No contractor", Number = 0 };
    }
}
