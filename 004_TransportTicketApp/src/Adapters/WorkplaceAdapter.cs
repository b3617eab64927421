/*
 * Displays a list of Workplace items in a RecyclerView. GetItemViewHolder inflates each row and
 * wraps it in a WorkplaceViewHolder, and BindItemViewHolder then copies one item's fields into
 * that holder's text views.
 */
using System;
using AldeVia.AndroidLibrary.Adapters;
using BrireZo.Mobile.Domain;

namespace TransportTicketApp.Adapters
{
    public class WorkplaceAdapter : BaseRecyclerViewAdapter<Workplace>
    {
        #region Constructor

        public WorkplaceAdapter(Android.Content.Context context) : base(context)
        {
        }

        #endregion

        #region BaseRecyclerViewAdapter

        public override void BindItemViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, Workplace item)
        {
            // A holder of any other type is skipped, so its row keeps whatever text it had.
            if (viewHolder is WorkplaceViewHolder workplaceViewHolder)
            {
                workplaceViewHolder.Name.Text = item.Name;
                workplaceViewHolder.Address.Text = item.AddressLine;
                workplaceViewHolder.Code.Text = item.Code;
                // The distance is rounded to one decimal with Math.Round's default to-even rule,
                // so 3.46 shows "3.5 km" and 2.25 shows "2.2 km"; a null distance clears the text.
                workplaceViewHolder.Mileage.Text = item?.Distance is null ? null : $"{Math.Round(item.Distance.Value, 1)} km";
            }
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder GetItemViewHolder(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup parent, int viewType, out Android.Views.View itemView)
        {
            // Passing the parent gives the row its layout parameters, and false leaves attaching
            // the view to the RecyclerView.
            itemView = inflater.Inflate(Resource.Layout.adapter_workplace, parent, false);

            return new WorkplaceViewHolder(itemView);
        }

        #endregion
    }
}
