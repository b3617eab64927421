/*
 * Gives the base upload-image notification the app name from string resources and a fixed
 * notification channel id.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using AldeVia.AndroidLibrary.GeoBase;
using BrireZo.Mobile.Domain;
using Java.Lang;

namespace TransportTicketApp.Code
{
    public class TransportTicketUploadImageNotification : UploadImageNotification
    {
        #region Constructor

        public TransportTicketUploadImageNotification(Context applicationContext) : base(applicationContext)
        {
        }

        #endregion

        public override string AppName => ApplicationContext.GetString(Resource.String.app_name);
        /// <summary>
        /// Android keeps a channel's user settings under its id, so changing this string creates a
        /// new channel.
        /// </summary>
        public override string NotificationChannelId => "TransportTicketApp_Channel_01";
    }
}
