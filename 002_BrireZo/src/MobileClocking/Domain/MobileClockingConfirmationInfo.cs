/*
 * A plain property bag holding an optional vehicle and its name, a resource type, an address, a
 * server timestamp and a nodes-valid flag.
 */
using System;

namespace MobileClocking.Domain
{
	public class MobileClockingConfirmationInfo
	{
		public Guid? VehicleId { get; set; }

		public string VehicleName { get; set; }

		public BrireZo.Mobile.Domain.ResourceType ResourceType { get; set; }

		public BrireZo.Mobile.Domain.Address Address { get; set; }

		public DateTimeOffset ServerTime { get; set; }

		public bool NodesValid { get; set; }
	}
}
