/*
 * Contract for a host that tracks objects being loaded in an observable collection and runs
 * actions on its UI thread.
 */
namespace AldeVia.AndroidLibrary.GeoBase
{
    using System;
    using System.Collections.ObjectModel;    
    
    public interface ILoadableSubscriber
    {
        ObservableCollection<object> LoadingObjects { get; } 

        void RunOnUiThread(Action act);
    }
}
