/*
 * Holds references to the four text views of one workplace row, looked up once so that each
 * rebinding only sets text.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace TransportTicketApp.Adapters
{
    public class WorkplaceViewHolder : RecyclerView.ViewHolder
    {
        #region Variables

        public TextView Name { get; set; }
        public TextView Address { get; set; }
        public TextView Mileage { get; set; }
        public TextView Code { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// FindViewById returns null for an id that adapter_workplace does not contain, and
        /// WorkplaceAdapter would then fail when it sets that property's text.
        /// </summary>
        public WorkplaceViewHolder(Android.Views.View itemView) : base(itemView)
        {
            Name = itemView.FindViewById<TextView>(Resource.Id.textView_adapterWorkplace_name);
            Code = itemView.FindViewById<TextView>(Resource.Id.textView_adapterWorkplace_code);
            Mileage = itemView.FindViewById<TextView>(Resource.Id.textView_adapterWorkplace_mileage);
            Address = itemView.FindViewById<TextView>(Resource.Id.textView_adapterWorkplace_address);
        }

        #endregion
    }
}
