/*
 * A configuration record for one clocking device. It holds identity and activation flags, the
 * assigned user and identification method, and the screen orientation. It also covers resource
 * detection with a vehicle, a time registration menu, user groups, and how positions are
 * determined, along with GPS fallback and navigation options.
 */
using System;
using System.Collections.Generic;
using Checkinatwork.Mobile.Domain;
using BrireZo.Mobile.Domain;
using User = BrireZo.Mobile.Domain.User;

namespace MobileClocking.Domain
{
	public class MobileClockingDevice
	{
		/// <summary>
		/// UserGroups starts as an empty list so callers can add to it without a null check. The
		/// public setter can still replace it with null.
		/// </summary>
		public MobileClockingDevice()
		{
			UserGroups = new List<ResourceGroup>();
		}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public string UId { get; set; }

        public bool IsActive { get; set; }
        public bool AllowGroupBadges { get; set; }

		public DateTimeOffset LastUpdateTime { get; set; }

		public bool EnableFilter { get; set; }

		public User User { get; set; }
		public UserIdentification UserIdentification { get; set; }
		public MobileClockingDeviceOrientation Orientation { get; set; }

		//CheckinAtWork
		public WorkPlace CiawWorkplace { get; set; }

		//Resource settings
		public MobileClockingResourceDetection ResourceDetection { get; set; }
		public Vehicle Vehicle { get; set; }
        public string CompanyName { get; set; }
        public MenuFolder TimeRegistrationMenu { get; set; }

        public List<ResourceGroup> UserGroups { get; set; }

		//NodePosition settings
		public Poi Poi { get; set; }

		/// <summary>
		/// Uses the same PositionType enum whose cases select the position check in
		/// MobileClockingContainer.IsValid.
		/// </summary>
		public PositionType Position { get; set; }
		public bool UseDefaultClocking { get; set; }

		public bool EnableNavigation { get; set; }
		public string PhoneNumberWork { get; set; }
		public bool GpsFallback { get; set; }
		public bool NavigateAfterMenu { get; set; }
		public bool EnableEditUserImage { get; set; }
		public bool HideUserGroups { get; set; }
		public bool GroupUsersSameVehicle { get; set; }
	}
}
