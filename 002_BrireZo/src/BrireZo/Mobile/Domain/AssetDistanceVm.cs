/*
 * Asset view model with an optional distance, as returned by the nearest-assets query.
 */
namespace BrireZo.Mobile.Domain
{
    public class AssetDistanceVm : AssetItemVm
    {
        public double? Distance { get; set; }
    }
}
