using System;
using AndroidX.RecyclerView.Widget;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Adapters;
using TransportTicketApp.Code;

namespace TransportTicketApp.Pages
{
    public partial class FragmentWorkplacePicker
    {
        /// <summary>
        /// Loads a page of workplaces, nearest first around the last known position, into the
        /// list's adapter; the adapter is made on the first load and kept for the next pages.
        /// </summary>
        private void LoadAction(RecyclerView recyclerView, PagingFilter filter, PagedRecyclerView.LoadTrigger trigger, Action<long?> showTotalCount)
        {
            if (!(recyclerView.GetAdapter() is WorkplaceAdapter adapter))
            {
                adapter = new WorkplaceAdapter(Context);
                adapter.ItemClick += Adapter_ItemClick;
                recyclerView.SetAdapter(adapter);
            }

            var callback = new Callback<PagedList<Workplace>>()
                .SubscribeLoadable(Activity as ILoadableSubscriber)
                .Done(workplaces => RunOnUiThread(() =>
                {
                    adapter.OnDataReceived(workplaces.Items, workplaces.Filter, trigger);
                    showTotalCount(workplaces.TotalCount);
                }));

            var location = TransportTicketApplication.LastLocation;
            new TransportTicketRegistrationDomain().GetWorkplaces(filter, location?.Longitude, location?.Latitude, callback);
        }
    }
}
