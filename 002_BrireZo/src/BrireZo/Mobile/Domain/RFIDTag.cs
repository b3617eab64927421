/*
 * An RFID tag as the asset API returns it; its Id is the key ConnectBySameRFIDTag pairs
 * identifications on.
 */
using System;

namespace BrireZo.Mobile.Domain
{
	public class RFIDTag
	{
		public Guid           Id             { get; set; }
		public RFIDTagType    Type           { get; set; }
		public string         InternalNumber { get; set; }
		public string         ExternalNumber { get; set; }
		public string         SiteCode       { get; set; }
		
		public string         DisplayName    { get; set; }
	}
}
