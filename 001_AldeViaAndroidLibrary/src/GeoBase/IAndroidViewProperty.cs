/*
 * Contract for an object that exposes its Android View.
 */
using Android.Views;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public interface IAndroidViewProperty
    {
        View View { get; }
    }
    
}
