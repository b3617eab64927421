/*
 * A vehicle's id and name, with its last reported position as a LocationEntity.
 */
using System;

namespace BrireZo.Mobile.Domain.V3
{
    public class VehicleV3
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public LocationEntity LastPosition { get; set; }

    }
}
