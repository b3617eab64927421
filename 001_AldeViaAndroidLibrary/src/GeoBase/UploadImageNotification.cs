/*
 * Shows the progress of an image upload as a single system notification; subclasses supply its
 * name and channel. ShowNotificationStart makes sure the channel exists and posts an ongoing
 * notification with an indeterminate progress bar. ShowNotificationStop posts under the same
 * NotificationId, replacing it with a dismissible success or failure message that disappears after
 * three seconds. Only ShowNotificationStart creates the channel.
 */
using Android.App;
using Android.Content;

using AndroidX.Core.App;

using System;

namespace AldeVia.AndroidLibrary.GeoBase
{
    public abstract class UploadImageNotification
    {
        /// <summary>
        /// Start and stop share this id, which is what makes the second notification replace the
        /// first. The id is static, so every instance uses the same slot.
        /// </summary>
        public static int NotificationId = 500;

        public Context ApplicationContext { get; set; }
        public abstract string AppName { get; }
        public abstract string NotificationChannelId { get; }

        public UploadImageNotification(Context applicationContext)
        {
            ApplicationContext = applicationContext ?? throw new ArgumentNullException(nameof(applicationContext));
        }

        public void ShowNotificationStart()
        {
#pragma warning disable CS0618 // Deprecated notification code, still compiles with builder!

            var messageNotificationManager = (NotificationManager)ApplicationContext.GetSystemService(Context.NotificationService);

            var channel = messageNotificationManager.GetNotificationChannel(NotificationChannelId);
            
            if (channel == null)
            {
                // The channel is only created when missing, so its name, importance and disabled
                // vibration are set once. Later changes to this code do not reach an existing
                // channel.
                channel = new NotificationChannel(NotificationChannelId, AppName, NotificationImportance.Default);
                channel.EnableVibration(false);
                messageNotificationManager.CreateNotificationChannel(channel);
            }
            // A progress of 0 of 0 with indeterminate true shows a running bar without a value.
            // Ongoing and no auto-cancel keep the user from swiping or tapping it away.
            var builder = new NotificationCompat.Builder(ApplicationContext, NotificationChannelId)
                .SetSmallIcon(Resource.Drawable.fa_file_upload_light)
                .SetContentTitle(AppName)
                .SetProgress(0, 0, true)
                .SetContentText(ApplicationContext.GetString(Resource.String.UploadingImage))
                .SetOngoing(true)
                .SetAutoCancel(false)
                .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Lights)
                .SetVibrate(new long[1]);


            var notification = builder.Build();

            // The ongoing flag is also set directly on the built notification, matching
            // SetOngoing.
            notification.Flags |= NotificationFlags.OngoingEvent;
            messageNotificationManager.Notify(NotificationId, notification);
#pragma warning restore CS0618 // Deprecated notification code, still compiles with builder!
        }

        public void ShowNotificationStop(bool success)
        {
#pragma warning disable CS0618 // Deprecated notification code, still compiles with builder!
            var messageNotificationManager = (NotificationManager)ApplicationContext.GetSystemService(Context.NotificationService);

            // Indeterminate false with maximum 0 removes the bar. Auto-cancel lets a tap dismiss
            // the notification, and the 3000 ms timeout removes it on its own.
            var builder = new NotificationCompat.Builder(ApplicationContext, NotificationChannelId)
                .SetSmallIcon(success ? Resource.Drawable.fa_file_upload_check_light : Resource.Drawable.fa_file_exclamation_light)
                .SetContentTitle(AppName)
                .SetContentText(ApplicationContext.GetString(success ? Resource.String.UploadCompleted : Resource.String.UploadFailed))
                .SetProgress(0, 0, false)
                .SetOngoing(false)
                .SetAutoCancel(true)
                .SetTimeoutAfter(3000)
                .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Lights)
                .SetVibrate(new long[1]);
            var notification = builder.Build();
            // Clearing the ongoing flag makes the replacement dismissible even though it reuses
            // the ongoing notification's id.
            notification.Flags &= ~NotificationFlags.OngoingEvent;
            messageNotificationManager.Notify(NotificationId, notification);
#pragma warning restore CS0618 // Deprecated notification code, still compiles with builder!
        }
    }
}
