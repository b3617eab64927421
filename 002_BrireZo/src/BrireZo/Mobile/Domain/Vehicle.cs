/*
 * A Resource extended with a tracking report, last location, icon, colour string and coloring
 * mode; Icon holds only a file id.
 */
namespace BrireZo.Mobile.Domain
{
	public class Vehicle : Resource
	{
		public TrackingReport Report       { get; set; }
        public Location       LastLocation { get; set; }
		public Icon           Icon         { get; set; }
		public string         RttColor     { get; set; }

		public VehicleColorDrawType Coloring { get; set; }
    }

    public class Icon
    {
        public string FileId { get; set; }
    }
}
