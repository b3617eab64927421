/*
 * Plain data models for a single clocking record. The base class holds a free-text address line
 * and a list of points of interest, and Clocking adds the user, time, resources, job and type.
 */
using System;
using System.Collections.Generic;
using BrireZo.Mobile.Domain;

namespace MobileClocking.Domain
{
	public class ModelWithAddress
	{
		public string AddressLine { get; set; }
		public List<Poi> PoiList { get; set; }
	}

    /// <summary>
    /// Inherits AddressLine and PoiList, so each clocking can carry its own address details.
    /// </summary>
    public class Clocking : ModelWithAddress
	{
        public Guid Id { get; set; }
        public DateTimeOffset LocalDateTime { get; set; }
        public User User { get; set; }
        public Vehicle Vehicle { get; set; }
        public Resource Resource { get; set; }
        public ResourceType ResourceType { get; set; }
        public string JobNumber { get; set; }
        public string Description { get; set; }
        public ClockingType Type { get; set; }
    }
}
