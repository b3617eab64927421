/*
 * Tiles for the home grid. Each block names the layout resource for its cell and, when clicked,
 * opens the matching registration activity through the activity it holds.
 * HomeActivity.GetHomeBlocks chooses which blocks appear and sets Activity on each one, and
 * OnClick relies on that reference to start anything. The concrete blocks differ only in their
 * layout id and in the activity type they launch.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using TransportTicketApp.Domain;
using TransportTicketApp.Pages;
using BrireZo.Mobile.Domain;
using AldeVia.AndroidLibrary.Extensions;
using AldeVia.AndroidLibrary.Util;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Locations;
using AndroidX.Core.App;
using Android.Net;
using AndroidX.Core.Content;
using AldeVia.AndroidLibrary.Adapters;
using Microsoft.AppCenter.Crashes;

namespace TransportTicketApp
{
    public abstract class HomeBlock : IBlock
    {
        /// <summary>
        /// Must be set before OnClick runs; while it is null, the StartActivity call in OnClick
        /// fails.
        /// </summary>
        public BaseActivity Activity { get; set; }
        public abstract int BlockContentId { get; }
        /// <summary>
        /// Has the sender and EventArgs shape of a standard .NET event handler.
        /// </summary>
        public abstract void OnClick(object sender, EventArgs e);
    }

    public class StartDayHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_start_day;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<StartDayRegistrationActivity>();
        }
    }

    public class EndDayHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_end_day;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<EndDayRegistrationActivity>();
        }
    }

    public class DefectHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_defect;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<DefectRegistrationActivity>();
        }
    }

    public class LoadHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_load;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<LoadRegistrationActivity>();
        }
    }

    public class UnloadHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_unload;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<UnloadRegistrationActivity>();
        }
    }

    public class StartPrestationHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_start_prestation;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<StartPrestationRegistrationActivity>();
        }
    }

    public class StopPrestationHomeBlock : HomeBlock
    {
        public override int BlockContentId => Resource.Layout.cell_option_stop_prestation;

        public override void OnClick(object sender, EventArgs e)
        {
            Activity.StartActivity<StopPrestationRegistrationActivity>();
        }
    }
}
