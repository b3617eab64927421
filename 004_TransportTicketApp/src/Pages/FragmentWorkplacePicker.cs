/*
 * Shows workplaces in a paged recycler view that loads its pages through LoadAction, and hands a
 * tapped workplace back to the hosting activity. The screen has no confirm button, so
 * OnBtnConfirmedClick throws if it is ever called. Adapter_ItemClick stores the chosen workplace
 * on the activity through ISelectWorkplace, throwing when the activity lacks that interface.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AldeVia.AndroidLibrary.GeoBase;
using AldeVia.Mobile.Domain;
using BrireZo.Mobile.Domain;
using System;
using System.Linq;
using TransportTicketApp.Adapters;
using TransportTicketApp.Code;

namespace TransportTicketApp.Pages
{
    public partial class FragmentWorkplacePicker: FragmentRegistration
    {

        PagedRecyclerView _rvWpPicker;

        public override bool RequiresConfirmButton => false;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.fragment_workplace_picker, container, false);
            _rvWpPicker = view.FindViewById<PagedRecyclerView>(Resource.Id.rv_wp_picker);
            _rvWpPicker.LoadAction = LoadAction;
            return view;
        }

        public override void OnBtnConfirmedClick(object sender, EventArgs e)
        {
            throw new InvalidOperationException();
        }

        private void Adapter_ItemClick(object sender, Workplace e)
        {
            if (Activity is ISelectWorkplace selectWorkplace)
            {
                selectWorkplace.SelectedWorkplace = e;
            }
            else
            {
                throw new Exception("Activity should inherit from ISelectWorkplace");
            }
            // Goes back only after SelectedWorkplace is set, so the previous screen can read it.
            Activity.OnBackPressed();
        }
    }
}
