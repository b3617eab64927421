/*
 * Parameters for a vehicle map icon: the vehicle name, coloring mode, icon file id, color and the
 * location to draw.
 */
namespace BrireZo.Mobile.Domain
{
    public class RTTIconRequest
    {
        public string VehicleName { get; set; }
        public VehicleColorDrawType VehicleColoring { get; set; }
        public string IconFileId { get; set; }
        public string Color { get; set; }
        public Location Location { get; set; }
    }
}
