/*
 * Contract for hosts that show a fragment, adding it to the back stack by default.
 */
using AndroidX.Fragment.App;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public interface ILoadFragment
    {
        void LoadFragment(Fragment fragment, bool addToBackStack = true);
    }
}
