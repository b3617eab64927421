/*
 * Home screen showing the user's name and a two-column grid of actions for today. Each resume
 * fetches today's transport ticket for the user's company and type and stores it application-wide.
 * The grid is then built from that ticket; if no action applies, a dialog says the day is finished
 * and leads back. An options menu, shown only when a desk phone number exists, opens the dialer
 * with that number.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using AldeVia.AndroidLibrary;
using AldeVia.AndroidLibrary.Adapters;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using TransportTicketApp.Code;
using TransportTicketApp.Pages;
using TransportTicketApp.Domain;
using Microsoft.AppCenter.Crashes;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace TransportTicketApp
{
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeActivity : BaseActivity
    {
        private InitialsCircleImageView _initialsCircleImageView;
        private TextView _txtUserName;
        private RecyclerView _gridBlocks;
        private TextView _btnOptions;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a logged-in user the screen leaves through back handling before any view
            // lookup, since the lookups below read User.Name.
            if (this.User == null)
            {
                this.OnBackPressed();
                return;
            }

            SetContentView(Resource.Layout.activity_home);
            _initialsCircleImageView = FindViewById<InitialsCircleImageView>(Resource.Id.imgUser);
            _initialsCircleImageView.Text = User.Name;
            _txtUserName = FindViewById<TextView>(Resource.Id.txtUser);
            _txtUserName.Text = User.Name;
            _gridBlocks = FindViewById<RecyclerView>(Resource.Id.gridList);
            _gridBlocks.SetLayoutManager(new GridLayoutManager(this, 2));
            _btnOptions = FindViewById<TextView>(Resource.Id.btnOptions);
            _btnOptions.Click += BtnOptions_Click;
            // Hidden when the desk number is null or empty, so the dial action below always has a
            // number to use.
            _btnOptions.Visibility = !string.IsNullOrEmpty(TransportTicketApplication.TransportTicketUser.PhoneNumberDesk) ? ViewStates.Visible : ViewStates.Gone;
            ProgressBar = FindViewById<IndeterminateLinearProgressbar>(Resource.Id.progressBar);
        }

        private void BtnOptions_Click(object sender, EventArgs e)
        {
            var button = sender as TextView;
            // A new menu is built on each click, anchored to the button and aligned to its end
            // edge.
            var menu = new PopupMenu(this, button, (int)GravityFlags.End);
            var inflater = menu.MenuInflater;
            inflater.Inflate(Resource.Menu.menu_home, menu.Menu);
            menu.Show();
            menu.MenuItemClick += this.Popup_MenuItemClick;
        }

        private void Popup_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            switch (e.Item.ItemId)
            {
                case Resource.Id.call_office:
                    // ActionDial opens the dialer with the number filled in; the user still places
                    // the call.
                    var callIntent = new Intent(Intent.ActionDial);
                    Android.Net.Uri number = Android.Net.Uri.Parse("tel:" + TransportTicketApplication.TransportTicketUser.PhoneNumberDesk);
                    callIntent.SetData(number);
                    this.StartActivity(callIntent);
                    break;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the grid reflects registrations made on other screens once
            // the user comes back.
            this.RetrieveTransportTicket();
        }

        private void RetrieveTransportTicket()
        {
            var callback = new Callback<TransportTicket>()
                .Done(tt =>
                {
                    // Stored first because GetHomeBlocks reads the ticket from the application,
                    // not from this callback.
                    TransportTicketApplication.TransportTicket = tt;
                    var homeBlocks = this.GetHomeBlocks();
                    if (homeBlocks.Any())
                    {
                        // The callback may run off the UI thread, so the adapter is set on it
                        // explicitly.
                        RunOnUiThread(() => {
                            _gridBlocks.SetAdapter(new BlockAdapter(homeBlocks, Resource.Layout.cell_main_options, 2));
                        });
                    }
                    else
                    {
                        RunOnUiThread(() => this.ShowDialogNoOptions());
                    }
                })
                .SubscribeLoadable(this);

            // Only the date part is sent, so the request covers today whatever the time of day.
            new TransportTicketDomain().GetByDateAndCompanyId(DateTime.Now.Date, TransportTicketApplication.TransportTicketCompany.Id, TransportTicketApplication.TransportTicketUserType.Value, callback);
        }

        private void ShowDialogNoOptions()
        {
            var builder = new AlertDialog.Builder(this);
            builder.SetTitle(GetString(Resource.String.alert_date_finished_title))
                .SetMessage(GetString(Resource.String.alert_date_finished_message))
                .SetPositiveButton(GetString(Resource.String.ok), (senderAlert, args) =>
                {
                    this.OnBackPressed();
                });
            var dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// A day counts as started only when a ticket exists and is started. A driver with a
        /// started, unfinished day gets Load, Unload, Defect and EndDay, and a driver who has not
        /// started gets StartDay and Defect. Any other user type who has not started gets only
        /// StartDay. A non-driver whose started day is finished gets nothing, which leads to
        /// ShowDialogNoOptions.
        /// </summary>
        public List<IBlock> GetHomeBlocks()
        {
            var homeBlocks = new List<HomeBlock>();

            var startDay = TransportTicketApplication.TransportTicket != null && TransportTicketApplication.TransportTicket.IsStarted;
            if (!startDay)
            {
                homeBlocks.Add(new StartDayHomeBlock());
            }
            if (TransportTicketApplication.TransportTicketUserType == TransportTicketUserType.Driver)
            {
                if (startDay && !TransportTicketApplication.TransportTicket.IsFinished)
                {
                    homeBlocks.Add(new LoadHomeBlock());
                    homeBlocks.Add(new UnloadHomeBlock());
                }
                homeBlocks.Add(new DefectHomeBlock());
            }
            else if (startDay && !TransportTicketApplication.TransportTicket.IsFinished)
            {
                homeBlocks.Add(new StartPrestationHomeBlock());
                homeBlocks.Add(new StopPrestationHomeBlock());
            }
            if (startDay && !TransportTicketApplication.TransportTicket.IsFinished)
            {
                homeBlocks.Add(new EndDayHomeBlock());
            }

            // Each block launches its screen from OnClick through this activity, so the activity
            // is attached before the list is returned.
            homeBlocks.ForEach(m => m.Activity = this);
            return homeBlocks.Cast<IBlock>().ToList();
        }
    }
}
