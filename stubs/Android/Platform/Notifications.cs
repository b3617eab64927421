// Device stand-in: notifications (NotificationManager, channels, NotificationCompat.Builder), written from what the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance { Default = 3 }

    [Flags]
    public enum NotificationFlags { OngoingEvent = 2 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4 }

    public partial class Notification : Java.Lang.Object
    {
        internal string Title, Text, ChannelId;
        internal int Progress, ProgressMax;
        internal bool Indeterminate;
        internal long TimeoutAfter;

        public NotificationFlags Flags { get; set; }

        /// <summary>One screen line: title, text, then its progress bar when it has one.</summary>
        internal string Line() => $"notification \"{Title}\" \"{Text}\"" +
            (Indeterminate ? " [progress]" : ProgressMax > 0 ? $" [progress {Progress}/{ProgressMax}]" : "");
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }

        public void EnableVibration(bool vibration) { }
    }

    /// <summary>The device's notification shade: shown notifications by id, in the order they first came.</summary>
    public partial class NotificationManager : Java.Lang.Object
    {
        internal static readonly List<(int id, Notification notification)> Shown = new List<(int, Notification)>();
        static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (Channels)
                return Channels.TryGetValue(channelId, out var channel) ? channel : null;
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Channels)
                Channels.TryAdd(channel.Id, channel);
        }

        /// <summary>Shows or replaces the notification with that id; one with a timeout goes away after it.</summary>
        public void Notify(int id, Notification notification)
        {
            if (GetNotificationChannel(notification.ChannelId) == null)
                return;
            lock (Shown)
            {
                var index = Shown.FindIndex(n => n.id == id);
                if (index < 0)
                    Shown.Add((id, notification));
                else
                    Shown[index] = (id, notification);
            }
            if (notification.TimeoutAfter > 0)
                Device.Device.PostDelayed(() =>
                {
                    lock (Shown)
                        Shown.Remove((id, notification));
                }, notification.TimeoutAfter);
        }

        internal static void Clear()
        {
            lock (Shown)
                Shown.Clear();
            lock (Channels)
                Channels.Clear();
        }

        internal static IEnumerable<string> Screen()
        {
            lock (Shown)
                return Shown.Select(n => n.notification.Line()).ToList();
        }
    }
}

namespace AndroidX.Core.App
{
    using Android.App;

    public partial class NotificationCompat
    {
        public partial class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            /// <summary>
            /// The icon is not stored, and Notify shows a notification that never had one, whereas
            /// Android rejects a notification with no valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title) => Set(() => _notification.Title = title);

            public Builder SetContentText(string text) => Set(() => _notification.Text = text);

            public Builder SetProgress(int max, int progress, bool indeterminate) => Set(() =>
            {
                _notification.ProgressMax = max;
                _notification.Progress = progress;
                _notification.Indeterminate = indeterminate;
            });

            public Builder SetOngoing(bool ongoing) => Set(() => _notification.Flags = ongoing ? NotificationFlags.OngoingEvent : 0);

            /// <summary>Nothing taps the device's notifications.</summary>
            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetTimeoutAfter(long durationMs) => Set(() => _notification.TimeoutAfter = durationMs);

            /// <summary>The device has no speaker, lights or motor to show, so defaults and vibration patterns change nothing.</summary>
            public Builder SetDefaults(int defaults) => this;

            public Builder SetVibrate(long[] pattern) => this;

            /// <summary>
            /// Every call returns the same Notification, so setters called after Build change
            /// notifications already built or shown; AndroidX builds a new Notification each time.
            /// </summary>
            public Notification Build() => _notification;

            Builder Set(Action change)
            {
                change();
                return this;
            }
        }
    }
}
