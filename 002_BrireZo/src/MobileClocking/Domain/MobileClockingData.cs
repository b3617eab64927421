/*
 * Models a mobile clocking submission: device and menu ids, a position, the selected users and
 * their menu values, and how the position was obtained. IsValid first requires non-empty user and
 * clocking lists and non-empty device and menu ids. It then applies a check chosen by
 * PositionType. GpsUpdateLastLocation reports whether the last GPS update is stale.
 */
using System;
using System.Collections.Generic;
using BrireZo.Mobile.Domain;

namespace MobileClocking.Domain
{
    public class MobileClockingContainer
	{
        public Guid MobileDeviceId { get; set; }
        public Guid MobileClockingMenuId { get; set; }

        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public Guid? VehicleId { get; set; }
        public Guid? PoiId { get; set; }

        public List<Guid> UserIds { get; set; }
        public List<MobileClocking> Clockings { get; set; }

        public bool GroupUsersSameVehicle { get; set; }

        public bool GpsEnabled => PositionType == PositionType.GPS;

        public Guid? MultiJobNode { get; set; }
        public PositionType PositionType { get; set; }
        public DateTimeOffset? LastGpsUpdate { get; set; }
        public bool GpsUpdateLastLocation
        {
            get
            {
                // True when no update is recorded or the last one is more than 30 seconds old,
                // compared against the local clock. For example, an update at 12:00:00 counts as
                // stale from just after 12:00:30.
                if (LastGpsUpdate.HasValue)
                    return LastGpsUpdate.Value.AddSeconds(30) < DateTimeOffset.Now;
                return true;
            }
        }

        public bool IsValid
        {
            get
            {
                var result = UserIds != null && UserIds.Count > 0 &&
                       Clockings != null && Clockings.Count > 0 &&        
                       MobileDeviceId != Guid.Empty && 
                       MobileClockingMenuId != Guid.Empty;

                if (result)
                {
                    // Coordinates are checked for exact zero, so a real fix at latitude or
                    // longitude 0 counts as missing. Any other PositionType keeps the base result
                    // unchanged.
                    switch (PositionType)
                    {
                        case PositionType.GPS:
                            result = Longitude != 0 && Latitude != 0;
                            break;
                        case PositionType.Poi:
                            result = PoiId.HasValue;
                            break;
                        case PositionType.VehicleLastClocking:
                            result = Longitude != 0 && Latitude != 0;
                            break;
                        case PositionType.VehicleSelection:
                            result = VehicleId.HasValue && Longitude != 0 && Latitude != 0;
                            break;
                        default:
                            break;
                    }
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Pairs one menu item id with its value as a string.
    /// </summary>
    public class MobileClocking
    {
        public Guid MenuItemId { get; set; }
        public string Value { get; set; }
    }
}
